/*
 * Result of a rule check, which is either OK or NG.
 */
namespace IESNA;

public enum RuleResult
{
    OK,
    NG
}
