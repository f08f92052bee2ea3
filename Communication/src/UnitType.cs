/*
 * Numbers unit models 0 to 18 by declaration order, with Any as 0 and the default.
 */
namespace Communication
{
    public enum UnitType
    {
        /// <summary>
        /// The values are implicit, so inserting a member renumbers every later one and makes its
        /// trailing comment wrong.
        /// </summary>
        Any,        // 0
        Syscon,     // 1

        Amp200,     // 2
        CP5,        // 3
        CP1,        // 4
        Amp30,      // 5

        Node4,      // 6
        Amp180,     // 7
        TxSpdif,    // 8

        Node12,     // 9
        Tx12,       // 10
        ZensaniaFx,      // 11

        Amp250,     // 12
        Amp500,     // 13

        ZensaniaTx,      // 14
        Amp120,     // 15
        CPMX4,      // 16

        Rx11,       // 17
        Amp400,     // 18
    }
}
