/*
 * Numbers control channels. All and Master share 0, Left and Right are 1 and 2, and pair n has
 * Left at 2n+1 and Right at 2n+2, so Left7 is 15 and Right20 is 42.
 */
namespace Communication.Zensania
{
    public enum ControlChannel
    {
        All = 0,
        /// <summary>
        /// Because Master equals All, converting 0 back to a name can give either one.
        /// </summary>
        Master = All,
        Left = 1,
        Right = 2,
        Left1 = 3,
        Right1 = 4,
        Left2 = 5,
        Right2 = 6,
        Left3 = 7,
        Right3 = 8,
        Left4 = 9,
        Right4 = 10,
        Left5 = 11,
        Right5 = 12,
        Left6 = 13,
        Right6 = 14,
        Left7 = 15,
        Right7 = 16,
        Left8 = 17,
        Right8 = 18,
        Left9 = 19,
        Right9 = 20,
        Left10 = 21,
        Right10 = 22,
        Left11 = 23,
        Right11 = 24,
        Left12 = 25,
        Right12 = 26,
        Left13 = 27,
        Right13 = 28,
        Left14 = 29,
        Right14 = 30,
        Left15 = 31,
        Right15 = 32,
        Left16 = 33,
        Right16 = 34,
        Left17 = 35,
        Right17 = 36,
        Left18 = 37,
        Right18 = 38,
        Left19 = 39,
        Right19 = 40,
        Left20 = 41,
        Right20 = 42
    }
}
