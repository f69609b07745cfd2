/*
 * Reads SessionInfo from configuration/SessionInfo.xml under Application.dataPath when VContainer
 * calls Initialize, then logs it; the property is null until then.
 */
using Dalvovo.Session;
using Dalvovo.Utils;
using UnityEngine;
using VContainer.Unity;

namespace Dalvovo
{
    public class SessionManager : IInitializable
    {
        public SessionInfo SessionInfo { get; private set; }

        private const string _sessionPath = "/configuration/SessionInfo.xml";

        public void Initialize()
        {
            var path = Application.dataPath + _sessionPath;

            SessionInfo = XMLUtils.ParseMessageFromFile<SessionInfo>(path);
            Debug.Log(SessionInfo.ToString());
        }
    }
}
