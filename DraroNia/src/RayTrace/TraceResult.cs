/*
 * Collects ray-trace outcomes in a DataTable shown through DefaultView, one row per Add call. Only
 * Collision results record the first two components of T and Q. Every other cause stores DBNull in
 * those four cells.
 */
using System;
using System.Data;
using WelsaDex;
using DraroNia.Exceptions;

namespace DraroNia.RayTrace;
public class TraceResult
{
    private readonly DataTable dt;
    public TraceResult()
    {
        this.dt = new DataTable();
        this.dt.Columns.Add("No", typeof(int));
        this.dt.Columns.Add("Cause", typeof(Skew.Cause));
        this.dt.Columns.Add("Tx", typeof(double));
        this.dt.Columns.Add("Ty", typeof(double));
        this.dt.Columns.Add("Qx", typeof(double));
        this.dt.Columns.Add("Qy", typeof(double));
    }

    public DataView DefaultView { get { return dt.DefaultView; } }

    public void Add(SkewReturn sr)
    {
        DataRow row = dt.NewRow();
        // The row count before adding gives 0-based numbering in insertion order.
        row["No"] = dt.Rows.Count;
        row["Cause"] = sr.cause;
        if (sr.cause == Skew.Cause.Collision)
        {
            // A Collision with null T or Q throws before dt.Rows.Add, so no partial row is stored.
            if (sr.T == null)
            {
                throw new LogicException();
            }
            row["Tx"] = sr.T[0];
            row["Ty"] = sr.T[1];

            if (sr.Q == null)
            {
                throw new LogicException();
            }
            row["Qx"] = sr.Q[0];
            row["Qy"] = sr.Q[1];
        }
        else
        {
            row["Tx"] = DBNull.Value;
            row["Ty"] = DBNull.Value;
            row["Qx"] = DBNull.Value;
            row["Qy"] = DBNull.Value;
        }
        dt.Rows.Add(row);
    }
}
