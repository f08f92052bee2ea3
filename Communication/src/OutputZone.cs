/*
 * Numbers output zones 0 to 12 directly by value, with None as −1, outside that range.
 */
namespace Communication
{
    public enum OutputZone
    {
        None = -1,
        Zone0 = 0,
        Zone1 = 1,
        Zone2 = 2,
        Zone3 = 3,
        Zone4 = 4,
        Zone5 = 5,
        Zone6 = 6,
        Zone7 = 7,
        Zone8 = 8,
        Zone9 = 9,
        Zone10 = 10,
        Zone11 = 11,
        Zone12 = 12
    }
}
