// Namespaces that the scripts name in a using and never use: InControl, DG.Tweening (DOTween), TMPro,
// Stores and Facebook.MiniJSON. Each holds one internal placeholder so that the namespace exists.
namespace InControl { internal static class Placeholder { } }
namespace DG.Tweening { internal static class Placeholder { } }
namespace TMPro { internal static class Placeholder { } }
namespace Stores { internal static class Placeholder { } }
namespace Facebook.MiniJSON { internal static class Placeholder { } }
