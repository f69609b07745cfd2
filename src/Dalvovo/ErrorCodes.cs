/*
 * Integer error identifiers split into a group and a code within that group. Codes restart at zero
 * in each group, so a code only has meaning when it is paired with its group.
 */
namespace Dalvovo
{
    public sealed class ErrorCodes
    {
        // Global Orchestrator
        public static readonly int GROUP_GLOBAL_ORCHESTRATOR = 1;
        /// <summary>
        /// These codes are passed to RaiseError and OnLoadFailed together with
        /// GROUP_GLOBAL_ORCHESTRATOR.
        /// </summary>
        public static readonly int CODE_GLOBAL_ORCHESTRATOR_SERVICE_MAP_NOTFOUND = 0;
        public static readonly int CODE_GLOBAL_ORCHESTRATOR_SERVICE_NOT_INITIALIZED = 1;

        // Scene Orchestrator
        public static readonly int GROUP_SCENE_ORCHESTRATOR = 2;
        public static readonly int CODE_SCENE_ORCHESTRATOR_PLUGIN_MAP_NOTFOUND = 0;
        public static readonly int CODE_SCENE_ORCHESTRATOR_PLUGIN_NOT_INITIALIZED = 1;
        public static readonly int CODE_SCENE_ORCHESTRATOR_SERVICE_MAP_NOTFOUND = 2;
        public static readonly int CODE_SCENE_ORCHESTRATOR_SERVICE_NOT_INITIALIZED = 3;
    }
}
