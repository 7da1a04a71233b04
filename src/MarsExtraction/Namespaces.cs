// Namespaces that using lines name but that hold no type.
namespace MarsExtraction.Commons { }
namespace MarsExtraction.Game.Particles { }
