/*
 * Names the LM-63 editions, one member for each edition.
 */
namespace IESNA;

public enum Edition
{
    LM631986,
    LM631991,
    LM631995,
    LM632002,
    LM632019,
}
