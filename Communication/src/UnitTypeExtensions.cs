/*
 * Classifies unit types by membership in two fixed arrays: HasDsp for units with a DSP, IsPanel
 * for panels.
 */
using System.Linq;

namespace Communication
{
    public static class UnitTypeExtensions
    {
        private static UnitType[] WithDsp = new[]
        {
            UnitType.Amp30,
            UnitType.Node4,
            UnitType.Amp180,
            UnitType.Node12,
            UnitType.Amp250,
            UnitType.Amp500,
            UnitType.Amp120,
            UnitType.CPMX4,
            UnitType.Rx11,
            UnitType.Amp400
        };

        public static bool HasDsp(this UnitType type)
            => WithDsp.Contains(type);

        /// <summary>
        /// CPMX4 appears in both arrays, so it counts both as a panel and as a DSP unit.
        /// </summary>
        private static UnitType[] Panels = new[]
        {
            UnitType.ZensaniaFx,
            UnitType.CP5,
            UnitType.CP1,
            UnitType.CPMX4
        };

        public static bool IsPanel(this UnitType type)
            => Panels.Contains(type);
    }
}
