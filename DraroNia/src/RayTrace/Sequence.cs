/*
 * Keeps a lens prescription table in a DataTable, one row per surface, holding number, radius,
 * distance, refractive index and five aspheric coefficients. DefaultView exposes the table for
 * binding and editing. FileLoad appends rows parsed from comma-separated text without clearing
 * existing rows, so loading twice duplicates them. GetSequence copies the current rows into
 * SequenceElement objects in table order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

namespace DraroNia.RayTrace;
public class Sequence
{
    private readonly DataTable dt;
    public Sequence()
    {
        this.dt = new DataTable();
        this.dt.Columns.Add("No", typeof(int));
        this.dt.Columns.Add("Radius", typeof(double));
        this.dt.Columns.Add("Distance", typeof(double));
        this.dt.Columns.Add("Refractive", typeof(double));
        this.dt.Columns.Add("Asp2", typeof(double));
        this.dt.Columns.Add("Asp4", typeof(double));
        this.dt.Columns.Add("Asp6", typeof(double));
        this.dt.Columns.Add("Asp8", typeof(double));
        this.dt.Columns.Add("Asp10", typeof(double));
    }
    public DataView DefaultView { get { return dt.DefaultView; } }
    public SequenceElement[] GetSequence()
    {
        List<SequenceElement> elements = new();
        // Each cell is unboxed directly. A row added through DefaultView with an empty cell holds
        // DBNull, and the cast then throws InvalidCastException.
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            SequenceElement element = new()
            {
                No = (int)dt.Rows[i]["No"],
                Radius = (double)dt.Rows[i]["Radius"],
                Distance = (double)dt.Rows[i]["Distance"],
                Refractive = (double)dt.Rows[i]["Refractive"],
                Asp2 = (double)dt.Rows[i]["Asp2"],
                Asp4 = (double)dt.Rows[i]["Asp4"],
                Asp6 = (double)dt.Rows[i]["Asp6"],
                Asp8 = (double)dt.Rows[i]["Asp8"],
                Asp10 = (double)dt.Rows[i]["Asp10"],
            };
            elements.Add(element);
        }
        return elements.ToArray();
    }
    static readonly string[] separator = new string[] { "," };

    public void FileLoad(string infile)
    {
        using StreamReader sr = new(infile);
        while (!sr.EndOfStream)
        {
            string? str = sr.ReadLine();
            if (str != null)
            {
                // A row needs exactly 9 fields. An empty line splits into one field and is
                // skipped, as is any line whose first field starts with '#'.
                string[] buf = str.Split(separator, StringSplitOptions.None);
                if (!(buf[0].StartsWith('#')) && buf.Length == 9)
                {
                    DataRow dr = dt.NewRow();
                    // The number is parsed with the current culture, while the other fields use
                    // InvariantCulture. A malformed field throws, and rows from earlier lines stay
                    // in the table.
                    dr["No"] = int.Parse(buf[0]);
                    dr["Radius"] = double.Parse(buf[1], CultureInfo.InvariantCulture);
                    dr["Distance"] = double.Parse(buf[2], CultureInfo.InvariantCulture);
                    dr["Refractive"] = double.Parse(buf[3], CultureInfo.InvariantCulture);
                    dr["Asp2"] = double.Parse(buf[4], CultureInfo.InvariantCulture);
                    dr["Asp4"] = double.Parse(buf[5], CultureInfo.InvariantCulture);
                    dr["Asp6"] = double.Parse(buf[6], CultureInfo.InvariantCulture);
                    dr["Asp8"] = double.Parse(buf[7], CultureInfo.InvariantCulture);
                    dr["Asp10"] = double.Parse(buf[8], CultureInfo.InvariantCulture);
                    dt.Rows.Add(dr);
                }
            }
        }
        sr.Close();
    }
}
