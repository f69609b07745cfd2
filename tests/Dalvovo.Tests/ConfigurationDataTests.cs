/*
 * Checks XML configuration handling. The configuration files under the application's data folder
 * must parse into the expected values. A session with nested connections, and a parameter, must
 * keep their fields after being written with XmlSerializer to a temporary file and read back
 * through XMLUtils.
 */
using System.IO;
using System.Xml.Serialization;
using Dalvovo.Configuration;
using Dalvovo.Session;
using Dalvovo.Utils;
using UnityEngine;
using Xunit;

namespace Dalvovo.Tests
{
    public class ConfigurationDataTests : EngineTest
    {
        [Fact]
        public void Configuration_files_shipped_with_the_program_are_read()
        {
            var folder = Application.dataPath + "/configuration/";

            Assert.Equal("XML", XMLUtils.ParseMessageFromFile<ConfigurationInfo>(folder + "ConfigurationInfo.xml").SimulationInfoType);
            var simulation = XMLUtils.ParseMessageFromFile<SimulationInfo>(folder + "SimulationInfo.xml");
            // The expected and actual values are compared as tuples, so one assertion checks all
            // three fields and a failure reports them together.
            Assert.Equal(("Town", 0, "Visual"), (simulation.Scenery, simulation.SpawnPoint, simulation.Vehicle));
            var session = XMLUtils.ParseMessageFromFile<SessionInfo>(folder + "SessionInfo.xml");
            Assert.Equal(("HOST", 1, "7777"), (session.NetworkConnectionType, session.NetworkConnectionId, session.Port));
            // Assert.Single fails unless the file holds exactly one nested connection, and then
            // returns it so its id can be checked.
            Assert.Equal(2, Assert.Single(session.NetworkConnections).NetworkConnectionId);
        }

        [Fact]
        public void Session_with_connections_survives_writing_and_reading()
        {
            var session = new SessionInfo
            {
                NetworkConnectionType = "CLIENT",
                NetworkConnectionId = 4,
                Port = "7800",
                NetworkConnections = new[] { new NetworkConnection { NetworkConnectionId = 5, NetworkConnectionType = "HOST", Port = "7800" } }
            };

            // Write serializes to a fresh temporary file and returns its path, so this is a full
            // round trip through the file format.
            var read = XMLUtils.ParseMessageFromFile<SessionInfo>(Write(session));

            Assert.Equal(("CLIENT", 4, "7800"), (read.NetworkConnectionType, read.NetworkConnectionId, read.Port));
            var connection = Assert.Single(read.NetworkConnections);
            Assert.Equal((5, "HOST", "7800"), (connection.NetworkConnectionId, connection.NetworkConnectionType, connection.Port));
        }

        [Fact]
        public void Param_value_falls_back_to_the_first_of_its_values()
        {
            var param = new Param("Scenery", new[] { "Town", "Port" });
            Assert.Equal("Town", param.Value);
            // With no values to fall back on, Value is null rather than an empty string.
            Assert.Null(new Param("Empty", new string[0]).Value);

            var read = XMLUtils.ParseMessageFromFile<Param>(Write(param));
            Assert.Equal("Scenery", read.Key);
            Assert.Equal(new[] { "Town", "Port" }, read.Values);
            Assert.Equal("Town", read.Value);

            // After Value is set, the parameter is written again and read back, to show the set
            // value is what gets stored rather than the first of its values.
            read.Value = "City";
            Assert.Equal("City", XMLUtils.ParseMessageFromFile<Param>(Write(read)).Value);
            // Each call to Write makes a new temporary file, so this checks the text of a second
            // copy, where the value is stored as an XML attribute named Value.
            Assert.Contains("Value=\"City\"", File.ReadAllText(Write(read)));
        }

        private static string Write<T>(T value)
        {
            var path = Path.GetTempFileName();
            // The using block closes the stream before the path is returned, so the file is
            // complete when the test reads it back.
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
            return path;
        }
    }
}
