// Stand-in for libraries that src/ only names in a `using` and never calls (Anti-Cheat Toolkit,
// I2 Localization, Prime31 REST kit, a Photon demo, an Assets.Scripts folder namespace): one empty
// class each, so that the namespace exists and the using compiles.

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class Placeholder { }
}

namespace CodeStage.AntiCheat.Detectors
{
    internal static class Placeholder { }
}

namespace I2.Loc
{
    internal static class Placeholder { }
}

namespace Assets.Scripts
{
    internal static class Placeholder { }
}

namespace ExitGames.Demos.DemoAnimator
{
    internal static class Placeholder { }
}

namespace P31RestKit
{
    internal static class Placeholder { }
}

namespace P31.WF
{
    internal static class Placeholder { }
}
