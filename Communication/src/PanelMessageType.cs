/*
 * Panel read and update codes, with each response one above its request.
 */
namespace Communication
{
    public enum PanelMessageType
    {
        ReadPanelRequest = 0x01,
        ReadPanelResponse = 0x02,

        UpdatePanelRequest = 0x03,
        UpdatePanelResponse = 0x04
    }
}
