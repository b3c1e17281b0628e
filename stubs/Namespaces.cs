// Stand-in for the ni engine and Unity: namespaces that the game only names in using lines (a namespace needs a type to be seen).
namespace b { static class Namespace { } }
namespace c { static class Namespace { } }
namespace e { static class Namespace { } }
namespace E { static class Namespace { } }
namespace UnityEngine.UI { static class Namespace { } }
namespace ni.pf.trees { static class Namespace { } }
namespace ni.ui.input { static class Namespace { } }
namespace ni.ui.extra { static class Namespace { } }
namespace ni.ui.windows { static class Namespace { } }
namespace ni.game.logic.levels { static class Namespace { } }
namespace ni.game.achievements.triggers { static class Namespace { } }
namespace ni.game.gameresources { static class Namespace { } }
namespace ni.game.based.animation { static class Namespace { } }
namespace ni.game.based.timer { static class Namespace { } }
