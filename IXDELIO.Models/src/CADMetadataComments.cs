/*
 * Holds one comments string, and because there is no ToString override it prints its type name.
 */
namespace IXDELIO.Models
{
    public class CADMetadataComments
    {
        public string Comments { get; set; }
    }
}
