/*
 * Lists the two outcomes a CAD host operation can report.
 */
namespace IXDELIO.SDK
{
    public enum CADHostResultState
    {
        Succeeded,
        Failed
    }
}
