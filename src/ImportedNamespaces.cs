// Namespaces that scripts import with `using` but whose types they no longer use: declared empty so
// that those `using` lines resolve.
namespace Battle.BattleWork { }
namespace CrypData { }
namespace CrypGame { }
namespace DrariLia.Tutorial { }
namespace ExtensionsModule { }
namespace FGOSDefine { }
namespace GarviToCS { }
namespace LantaTec.Battle { }
namespace LantaTec.Effect2D { }
namespace LantaTec.UI { }
namespace LantaTec.Walker { }
namespace MasterData { }
