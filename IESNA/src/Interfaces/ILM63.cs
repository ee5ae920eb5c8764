/*
 * Defines an LM-63 document as five section properties, a Save method taking an output path and a
 * tilt-file path, and an Open method.
 */
namespace IESNA.Interfaces;

public interface ILM63
{
    EditionSection EditionSection { get; set; }
    Keywords Keywords { get; set; }
    Tilt Tilt { get; set; }
    DataHeader DataHeader { get; set; }
    CandelaData CandelaData { get; set; }

    void Save(string outfile, string tiltFile);
    void Open(string infile);
}
