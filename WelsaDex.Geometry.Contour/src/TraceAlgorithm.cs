/*
 * Traces contour lines through the cell grid for each requested height. For one height, the grid
 * first computes cross points on cell sides. GetCurve then repeatedly picks an unchosen crossing
 * and follows it from cell to cell, pairing it with the other crossed side of the same cell and
 * stepping into the neighbour. Every visited crossing is marked chosen, and tracing stops when
 * none is left. Boundary crossings are taken first and give open curves; the remaining crossings
 * give closed ones. The curves then go to ClosingAlgorithm, which reads the same Grids before the
 * next height's cross points are computed.
 */
using System;
using System.Collections.Generic;
using WelsaDex.Geometry.Contour.Closing;
using WelsaDex.Geometry.Contour.Core;

namespace WelsaDex.Geometry.Contour
{
    public class TraceAlgorithm
    {
        /// <summary>
        /// Start of one trace: the pointer to begin from, and whether the curve is open (a boundary
        /// start) or closed (an interior start).
        /// </summary>
        private class FindStartPointerResult
        {
            public CurveKind CurveKind { get; set; }
            public Pointer   Pointer   { get; set; }
        }

        /// <summary>
        /// Created anew by each GetClosingCurves call and reused for all of that call's heights.
        /// </summary>
        private ClosingAlgorithm _closingAlgorithm;
        public  Grids            Grids { get; }

        /// <summary>
        /// Builds the cell grid from the sample points once; every height is traced on this same
        /// grid.
        /// </summary>
        public TraceAlgorithm(List<Point3D> points)
        {
            Grids = new Grids(points);
        }
        
        /// <summary>
        /// Traces one curve, or returns null when no unchosen crossing remains. Each pass marks the
        /// current crossing chosen, records it, and asks NextUnchosenPointer for the next pointer.
        /// The loop ends when that call hands back the same pointer. Example, on a grid at least
        /// four cells wide: starting at (2,0,BottomSide), with crossings on the Bottom and Right
        /// sides of cell (2,0), the next pointer is (3,0,LeftSide), the same edge seen from the
        /// neighbour.
        /// </summary>
        private PointerCurve? GetCurve()
        {
            var curve  = new PointerCurve();
            var result = FindStartPointer();
            if (result == null)
                return null;

            curve.Kind = result.CurveKind;

            var startPointer = result.Pointer;
            Pointer pointer;

            do
            {
                pointer = startPointer;
                // A pointer without a cross point aborts the trace with
                // NotExistNextPointException.
                var crossPoint = pointer.GetCrossPoint(Grids) ?? throw new Exceptions.NotExistNextPointException();
                // Marking here lets FindStartPointer skip this crossing on later calls, and lets
                // the pairing step see that a crossing was already visited.
                crossPoint.IsChosen = true;
                curve.Add(pointer);
                // Either a pointer in the neighbouring cell, or the same pointer again, which ends
                // the loop.
                startPointer        = NextUnchosenPointer(pointer);
            } while (startPointer != pointer);

            return curve;
        }

        /// <summary>
        /// Returns the first unchosen crossing found in a fixed order: bottom edge, top edge, left
        /// edge, right edge, then interior horizontal edges, then interior vertical edges. A
        /// boundary start always wins, so Closed is returned only after every boundary crossing is
        /// chosen. Returns null when every cross point is chosen or there are none, which ends
        /// GetCurves.
        /// </summary>
        private FindStartPointerResult? FindStartPointer()
        {
            for (var i = 0; i < Grids.NumOfWidthGrids; ++i)
            {
                // Bottom boundary, scanning the cells of ColumnIndex 0 by rising RowIndex.
                var crossPoint = Grids[i, 0].Sides[(int) SideNames.BottomSide].CrossPoint;
                if (crossPoint != null && !crossPoint.IsChosen)
                {
                    return new FindStartPointerResult
                           {
                               CurveKind = CurveKind.Opened,
                               Pointer = new Pointer(
                                                     i,
                                                     0,
                                                     SideNames.BottomSide)
                           };
                }
            }

            for (var i = 0; i < Grids.NumOfWidthGrids; ++i)
            {
                // Top boundary, using the top sides of the cells with the last ColumnIndex.
                var crossPoint = Grids[i, Grids.NumOfHeightGrids - 1].Sides[(int) SideNames.TopSide].CrossPoint;
                if (crossPoint != null && !crossPoint.IsChosen)
                {
                    return new FindStartPointerResult
                           {
                               CurveKind = CurveKind.Opened,
                               Pointer = new Pointer(
                                                     i,
                                                     Grids.NumOfHeightGrids - 1,
                                                     SideNames.TopSide)
                           };
                }
            }

            for (var i = 0; i < Grids.NumOfHeightGrids; ++i)
            {
                // Left boundary, using the left sides of the cells with RowIndex 0.
                var crossPoint = Grids[0, i].Sides[(int) SideNames.LeftSide].CrossPoint;
                if (crossPoint != null && !crossPoint.IsChosen)
                {
                    return new FindStartPointerResult
                           {
                               CurveKind = CurveKind.Opened,
                               Pointer = new Pointer(
                                                     0,
                                                     i,
                                                     SideNames.LeftSide)
                           };
                }
            }

            // Right boundary, using the right sides of the cells with the last RowIndex.
            for (var i = 0; i < Grids.NumOfHeightGrids; ++i)
            {
                var crossPoint =
                    Grids[Grids.NumOfWidthGrids - 1, i].Sides[(int) SideNames.RightSide].CrossPoint;
                if (crossPoint != null && !crossPoint.IsChosen)
                {
                    return new FindStartPointerResult
                           {
                               CurveKind = CurveKind.Opened,
                               Pointer = new Pointer(
                                                     Grids.NumOfWidthGrids - 1,
                                                     i,
                                                     SideNames.RightSide)
                           };
                }
            }

            // Interior horizontal edges: bottom sides of cells with ColumnIndex from 1, which
            // skips the bottom boundary scanned above.
            for (var i = 1; i < Grids.NumOfHeightGrids; ++i)
            {
                for (var j = 0; j < Grids.NumOfWidthGrids; ++j)
                {
                    var crossPoint = Grids[j, i].Sides[(int) SideNames.BottomSide].CrossPoint;
                    if (crossPoint != null && !crossPoint.IsChosen)
                    {
                        return new FindStartPointerResult
                               {
                                   CurveKind = CurveKind.Closed,
                                   Pointer = new Pointer(
                                                         j,
                                                         i,
                                                         SideNames.BottomSide)
                               };
                    }
                }
            }

            // Interior vertical edges: left sides of cells with RowIndex from 1, which skips the
            // left boundary scanned above.
            for (var j = 1; j < Grids.NumOfWidthGrids; ++j)
            {
                for (var i = 0; i < Grids.NumOfHeightGrids; ++i)
                {
                    var crossPoint = Grids[j, i].Sides[(int) SideNames.LeftSide].CrossPoint;
                    if (crossPoint != null && !crossPoint.IsChosen)
                    {
                        return new FindStartPointerResult
                               {
                                   CurveKind = CurveKind.Closed,
                                   Pointer = new Pointer(
                                                         j,
                                                         i,
                                                         SideNames.LeftSide)
                               };
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Pairs prev with the other crossing in its cell. If that crossing is still unchosen, the
        /// pair is moved into the neighbouring cell's coordinates. Returning prev itself is the
        /// stop signal that GetCurve checks for.
        /// </summary>
        private Pointer NextUnchosenPointer(Pointer prev)
        {
            var findPairPointerInGridResult = FindPairPointerInGrid(prev);

            if (findPairPointerInGridResult.ChosenStatus == ChosenStatus.Chosen)
                return prev;

            return MoveAdjacentGrid(findPairPointerInGridResult.Pointer);
        }

        /// <summary>
        /// Chosen means the crossing that prev pairs with has already been visited, so the trace
        /// must end.
        /// </summary>
        private enum ChosenStatus
        {
            Chosen,
            Unchosen
        }

        private struct FindPairPointerInGridResult
        {
            public ChosenStatus ChosenStatus;
            public Pointer      Pointer;
        }

        /// <summary>
        /// Finds the side that prev's crossing pairs with inside the same cell. With two crossed
        /// sides, the pair is the other one. With four (a saddle), the pairing is fixed: left with
        /// bottom, and right with top. Any other count throws NotExistNextPointException. A chosen
        /// pair returns prev with Chosen; an unchosen pair returns the paired side's pointer with
        /// Unchosen.
        /// </summary>
        private FindPairPointerInGridResult FindPairPointerInGrid(Pointer prev)
        {
            // Counts the crossed sides to tell an ordinary cell from a saddle.
            var count = 0;

            var grid  = Grids[prev.RowIndex, prev.ColumnIndex];
            for (var i = 0; i < grid.Sides.Length; ++i)
            {
                if (grid.Sides[i].CrossPoint != null)
                {
                    count++;
                }
            }

            // The first crossed side that is not prev's own side is taken as the exit.
            if (count == 2)
            {
                for (var i = 0; i < grid.Sides.Length; ++i)
                {
                    if (grid.Sides[i].CrossPoint != null)
                    {
                        // The side index i maps back to SideNames with the same cast the other
                        // lookups use.
                        var sideName = (SideNames) i;
                        if (prev.SideName != sideName)
                        {
                            var crossPoint = grid.Sides[i].CrossPoint;

                            if (crossPoint != null)
                            {
                                if (!crossPoint.IsChosen)
                                {
                                    return new FindPairPointerInGridResult
                                           {
                                               ChosenStatus = ChosenStatus.Unchosen,
                                               Pointer = new Pointer(
                                                                     prev.RowIndex,
                                                                     prev.ColumnIndex,
                                                                     sideName)
                                           };
                                }

                                // The exit was already visited, so prev goes back with Chosen and
                                // the trace ends.
                                return new FindPairPointerInGridResult
                                       {
                                           ChosenStatus = ChosenStatus.Chosen,
                                           Pointer = new Pointer(
                                                                 prev.RowIndex,
                                                                 prev.ColumnIndex,
                                                                 prev.SideName)
                                       };
                            }

                            throw new Exceptions.NotExistNextPointException();
                        }
                    }
                }
            }
            else if (count == 4)
            {
                // Fixed saddle pairing: for example, entering by LeftSide always leaves by
                // BottomSide. The cross-point values are not compared to choose between the two
                // possible pairings.
                switch (prev.SideName)
                {
                    case SideNames.LeftSide:
                    {
                        var crossPoint = grid.Sides[(int) SideNames.BottomSide].CrossPoint;
                        if (crossPoint == null) throw new Exceptions.NotExistNextPointException();

                        if (crossPoint.IsChosen)
                        {
                            return new FindPairPointerInGridResult
                                   {
                                       ChosenStatus = ChosenStatus.Chosen, 
                                       Pointer = new Pointer(
                                                             prev.RowIndex,
                                                             prev.ColumnIndex,
                                                             prev.SideName)
                                   };
                        }

                        return new FindPairPointerInGridResult
                               {
                                   ChosenStatus = ChosenStatus.Unchosen, 
                                   Pointer = new Pointer(
                                                         prev.RowIndex,
                                                         prev.ColumnIndex,
                                                         SideNames.BottomSide)
                               };
                    }
                    case SideNames.BottomSide:
                    {
                        var crossPoint = grid.Sides[(int) SideNames.LeftSide].CrossPoint;
                        if (crossPoint == null) throw new Exceptions.NotExistNextPointException();

                        if (crossPoint.IsChosen)
                        {
                            return new FindPairPointerInGridResult
                                   {
                                       ChosenStatus = ChosenStatus.Chosen, 
                                       Pointer = new Pointer(
                                                             prev.RowIndex,
                                                             prev.ColumnIndex,
                                                             prev.SideName)
                                   };
                        }

                        return new FindPairPointerInGridResult
                               {
                                   ChosenStatus = ChosenStatus.Unchosen, 
                                   Pointer = new Pointer(
                                                         prev.RowIndex,
                                                         prev.ColumnIndex,
                                                         SideNames.LeftSide)
                               };
                    }
                    case SideNames.RightSide:
                    {
                        var crossPoint = grid.Sides[(int) SideNames.TopSide].CrossPoint;
                        if (crossPoint == null) throw new Exceptions.NotExistNextPointException();

                        if (crossPoint.IsChosen)
                        {
                            return new FindPairPointerInGridResult
                                   {
                                       ChosenStatus = ChosenStatus.Chosen, 
                                       Pointer = new Pointer(
                                                             prev.RowIndex, 
                                                             prev.ColumnIndex,
                                                             prev.SideName)
                                   };
                        }

                        return new FindPairPointerInGridResult
                               {
                                   ChosenStatus = ChosenStatus.Unchosen, 
                                   Pointer = new Pointer(
                                                         prev.RowIndex,
                                                         prev.ColumnIndex,
                                                         SideNames.TopSide)
                               };
                    }
                    case SideNames.TopSide:
                    {
                        var crossPoint = grid.Sides[(int) SideNames.RightSide].CrossPoint;
                        if (crossPoint == null) throw new Exceptions.NotExistNextPointException();

                        if (crossPoint.IsChosen)
                        {
                            return new FindPairPointerInGridResult
                                   {
                                       ChosenStatus = ChosenStatus.Chosen, 
                                       Pointer = new Pointer(
                                                             prev.RowIndex, 
                                                             prev.ColumnIndex,
                                                             prev.SideName)
                                   };
                        }

                        return new FindPairPointerInGridResult
                               {
                                   ChosenStatus = ChosenStatus.Unchosen, 
                                   Pointer = new Pointer(
                                                         prev.RowIndex,
                                                         prev.ColumnIndex,
                                                         SideNames.RightSide)
                               };
                    }
                    default:
                        throw new Exceptions.NotExistNextPointException();
                }
            }

            throw new Exceptions.NotExistNextPointException();
        }

        /// <summary>
        /// Maps a pointer onto the same edge as seen from the neighbouring cell. LeftSide of (r,c)
        /// becomes RightSide of (r-1,c), BottomSide becomes TopSide of (r,c-1), RightSide becomes
        /// LeftSide of (r+1,c), and TopSide becomes BottomSide of (r,c+1). On the outer boundary
        /// there is no neighbour, so prev comes back unchanged. The trace then records that
        /// boundary crossing and stops next pass, because its pair in the cell is already chosen.
        /// </summary>
        private Pointer MoveAdjacentGrid(Pointer prev)
        {
            switch (prev.SideName)
            {
                case SideNames.LeftSide:
                    if (prev.RowIndex == 0)
                        return prev;

                    return new Pointer(
                                       prev.RowIndex - 1, 
                                       prev.ColumnIndex,
                                       SideNames.RightSide);

                case SideNames.BottomSide:
                    if (prev.ColumnIndex == 0)
                        return prev;

                    return new Pointer(
                                       prev.RowIndex, 
                                       prev.ColumnIndex - 1,
                                       SideNames.TopSide);

                case SideNames.RightSide:
                    if (prev.RowIndex == Grids.NumOfWidthGrids - 1)
                        return prev;

                    return new Pointer(
                                       prev.RowIndex + 1, 
                                       prev.ColumnIndex,
                                       SideNames.LeftSide);

                case SideNames.TopSide:
                    if (prev.ColumnIndex == Grids.NumOfHeightGrids - 1)
                        return prev;

                    return new Pointer(
                                       prev.RowIndex, 
                                       prev.ColumnIndex + 1,
                                       SideNames.BottomSide);
            }

            // Reached only for a SideNames value outside the four sides.
            throw new Exceptions.NotExistNextPointException();
        }

        /// <summary>
        /// Cross points for this height must exist before any trace, because FindStartPointer and
        /// the pairing step read them. Tracing repeats until GetCurve finds no unchosen crossing.
        /// </summary>
        private PointerCurves GetCurves(double height)
        {
            Grids.CalcCrossPoint(height);
            var pointerCurves = new PointerCurves(height);

            while (true)
            {
                var curve = GetCurve();
                if (curve == null) break;

                pointerCurves.Add(curve);
            }
            return pointerCurves;
        }

        /// <summary>
        /// Produces one ClosingCurve per height, in the order the heights are given, and an empty
        /// array gives an empty result. Each height is traced and closed before the next height's
        /// CalcCrossPoint, because ClosingAlgorithm reads the grid's current cross points.
        /// </summary>
        public ClosingCurves GetClosingCurves(double[] heights)
        {
            _closingAlgorithm = new ClosingAlgorithm(Grids);

            var closingResult = new ClosingCurves();

            for (var i = 0; i < heights.Length; ++i)
            {
                var curves = GetCurves(heights[i]);
                var closingCurve = _closingAlgorithm.Closing(
                    curves,
                    heights[i]);
                closingResult.Add(closingCurve);
            }

            return closingResult;
        }
    }
}
