/*
 * Gives four states for whether data counts match: in preparation, matching, unmatching or none.
 */
namespace IESNA;

public enum DataCountMatchingStatus
{
    InPreparation,
    Matching,
    Unmatching,
    None
}
