// Stand-in for the Unity engine: the namespaces UnityEngine.AI and UnityEngine.EventSystems, which
// the game names in `using` directives but takes nothing from.
namespace UnityEngine.AI { }

namespace UnityEngine.EventSystems { }
