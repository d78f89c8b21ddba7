/*
 * Holds the rate levels, with UNKNOW at -1 below LOW, and the three video ratio modes.
 */
namespace CP.MainFrame.Module.Play.ViewModel
{
    public enum RateLevel
    {
        UNKNOW = -1,
        LOW = 0,
        MEDIUM = 1,
        HIGH = 2,
    }

    public enum ResolutionType
    {
        YCMEDIA_VIDEORATIOMODE_FULL = 0,
        YCMEDIA_VIDEORATIOMODE_ASPECT_FILL = 1,
        YCMEDIA_VIDEORATIOMODE_ASPECT_FIT = 2,
    }
}
