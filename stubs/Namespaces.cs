// Stand-ins for the CodeStage.AntiCheat.ObscuredTypes and Lean.Database libraries: the scripts only import their namespaces.
namespace CodeStage.AntiCheat.ObscuredTypes
{
}

namespace Lean.Database
{
}
