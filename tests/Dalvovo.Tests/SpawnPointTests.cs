/*
 * The simulation scope's ISpawnPointService picks scene spawn points by zone and vehicle class,
 * and it places registered player and XML points on the ground. PlayerSpawnPoint hands out its
 * configured transforms. Each service test starts a fresh simulation through StartSpawnPoints.
 */
using System.Collections.Generic;
using System.Linq;
using Dalvovo.Services;
using Dalvovo.Services.Vehicle;
using Host;
using UnityEngine;
using Xunit;

namespace Dalvovo.Tests
{
    public class SpawnPointTests : EngineTest
    {
        private static ISpawnPointService StartSpawnPoints()
        {
            StartSimulation();
            // The service is resolved from the simulation scope found in the loaded scene.
            return Object.FindObjectOfType<SimulationLifetimeScope>().Container.Resolve<ISpawnPointService>();
        }

        [Fact]
        public void Scene_points_by_class_fall_back_to_the_first_zone_and_the_first_point()
        {
            var spawnPoints = StartSpawnPoints();

            Assert.Equal("Parking", Name(spawnPoints.GetSceneSpawnPoint(0, VehicleClass.A)));
            Assert.Equal("Road", Name(spawnPoints.GetSceneSpawnPoint(0, VehicleClass.C)));
            // Class D has no point of its own in zone 0, so the first point, Parking, is returned.
            Assert.Equal("Parking", Name(spawnPoints.GetSceneSpawnPoint(0, VehicleClass.D)));
            // Zone 7 does not exist, so the first zone is used, and its class B point is Road.
            Assert.Equal("Road", Name(spawnPoints.GetSceneSpawnPoint(7, VehicleClass.B)));
            Assert.Equal(new Vector3(-10, 0, 0), spawnPoints.GetSceneSpawnPoint(0, VehicleClass.B).transform.position);
        }

        private static string Name(SpawnPointDescriptor descriptor) => descriptor.gameObject.name;

        [Fact]
        public void Registered_points_are_snapped_to_the_ground_retrying_higher_up_to_depth_times()
        {
            var spawnPoints = StartSpawnPoints();

            // A player point at height 4 is snapped down to the ground at 0, and its 45 degree yaw
            // is kept.
            spawnPoints.RegisterPlayerSpawnPoint(new SpawnPointData(new Vector3(5, 4, 5), new Vector3(0, 45, 0)), 1, 0);
            // This point starts below the ground at -8. It is found only by retrying from higher
            // up.
            spawnPoints.RegisterXMLSpawnPoint(new SpawnPointData(new Vector3(3, -8, 3), Vector3.zero), 2);
            // Far outside the scenery no retry hits the ground. The point keeps its position and
            // HasIntersected stays false.
            spawnPoints.RegisterXMLSpawnPoint(new SpawnPointData(new Vector3(5000, 2, 0), Vector3.zero), 3);

            var player = spawnPoints.GetPlayerSpawnPoint(1, 0);
            Assert.Equal(new Vector3(5, 0, 5), player.transform.position);
            // The yaw is compared to three decimal places to allow for rounding when the rotation
            // is stored as a quaternion.
            Assert.Equal(45f, player.transform.eulerAngles.y, 3);
            Assert.Same(player, spawnPoints.GetPlayerSpawnPoints()[1][0]);
            Assert.True(spawnPoints.GetXMLSpawnPoint(2).HasIntersected);
            Assert.Equal(new Vector3(3, 0, 3), spawnPoints.GetXMLSpawnPoint(2).transform.position);
            Assert.False(spawnPoints.GetXMLSpawnPoint(3).HasIntersected);
            Assert.Equal(new Vector3(5000, 2, 0), spawnPoints.GetXMLSpawnPoint(3).transform.position);
        }

        [Fact]
        public void Player_spawn_point_hands_out_each_point_once()
        {
            var points = new[] { new GameObject("A").transform, new GameObject("B").transform, new GameObject("C").transform };
            var playerSpawnPoint = new GameObject("Spawn").AddComponent<PlayerSpawnPoint>();
            Scenes.Set(playerSpawnPoint, "spawnPoints", points);
            // A frame runs so that the component's start-up code sees the injected transforms
            // before any are handed out.
            Engine.RunFrame();

            var handedOut = new HashSet<Transform> { playerSpawnPoint.GetSpawnPoint(), playerSpawnPoint.GetSpawnPoint(), playerSpawnPoint.GetSpawnPoint() };

            Assert.Equal(points.ToHashSet(), handedOut);
            // After all three are handed out, a fourth request throws ArgumentOutOfRangeException.
            Assert.Throws<System.ArgumentOutOfRangeException>(() => playerSpawnPoint.GetSpawnPoint());
        }
    }
}
