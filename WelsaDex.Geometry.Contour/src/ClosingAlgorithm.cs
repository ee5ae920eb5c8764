/*
 * Turns the traced crossing curves of one height into closed outlines inside the rectangular grid.
 * Curves that already close on themselves pass through unchanged, one outline each. Open curves
 * start and end on boundary sides, so they are chained together. From the free end of one curve,
 * NextPointer walks the outer edge cell by cell, turning at corners, until it reaches the end of
 * another curve, which is then appended forward or reversed. An outline is finished once the walk
 * returns to the first curve's start pointer. The shared Grids must already hold the cross points
 * for this height.
 */
using System;
using SkiaSharp;
using WelsaDex.Geometry.Contour.Closing;
using WelsaDex.Geometry.Contour.Core;

namespace WelsaDex.Geometry.Contour
{
    public class ClosingAlgorithm
    {
        /// <summary>
        /// Tells Closing what NextPointer stopped at. A corner value means the walk turned a grid
        /// corner, so a corner vertex must be inserted. A side value means the walk reached a side
        /// that has a cross point. Closing tests only for the four corner values.
        /// </summary>
        private enum FindPointNames
        {
            LeftTop,
            RightTop,
            LeftBottom,
            RightBottom,
            LeftSide,
            RightSide,
            TopSide,
            BottomSide
        }

        /// <summary>
        /// Result of one boundary walk: the kind of stop, and the pointer from which the walk
        /// continues or where a curve is joined. After a corner, Pointer is the corner cell's side
        /// on the next edge, not a side of the edge just walked.
        /// </summary>
        private struct NextPointerResult
        {
            public FindPointNames FindPoint;
            public Pointer        Pointer;
        }

        /// <summary>
        /// Shared with TraceAlgorithm, which computes the cross points for a height before calling
        /// Closing; every side and cross-point lookup here reads that state.
        /// </summary>
        private readonly Grids _grids;

        public ClosingAlgorithm(Grids grids)
        {
            _grids = grids;
        }

        /// <summary>
        /// Builds every outline for one height. Closed curves come first, then each chained group
        /// of open curves, then the optional full-rectangle outline, and the result keeps that
        /// order. Every open curve appended to a chain has IsUsed set.
        /// </summary>
        public ClosingCurve Closing(PointerCurves pointerCurves, double height)
        {
            var result = new ClosingCurve();

            var closedCurves = pointerCurves.GetClosedCurves();
            for (var i = 0; i < closedCurves.Count; ++i)
            {
                // A closed curve needs no stitching along the boundary, so it becomes a group
                // holding just that curve.
                var curve = closedCurves[i].ToCurve(_grids);
                var cs    = new Curves();
                cs.Add(curve);
                result.Add(cs);
            }


            // Only the loop condition reads this collection; the curves that are chained are taken
            // from and searched in pointerCurves itself.
            var openedCurves = pointerCurves.GetUnusedCurves()
                                            .GetOpenedCurves();

            while (openedCurves.IsContainsUnused())
            {
                var curves = new Curves();

                // Throws when the loop condition still sees an unused open curve but pointerCurves
                // hands back none.
                var firstCurve = pointerCurves.GetUnusedCurve() ?? throw new Exception();
                // The walk starts from the first curve's far end (EndPoints[1]), and the chain is
                // complete when the walk comes back to its near end (EndPoints[0]).
                var prev       = firstCurve.EndPoints[1];
                var beginPoint = firstCurve.EndPoints[0];
                curves.Add(
                           _grids, 
                           firstCurve, 
                           OrderDirection.Forward);
                
                firstCurve.IsUsed = true;

                while (true)
                {
                    // Walks the boundary from prev to the next corner or to the next side with a
                    // crossing; see NextPointer.
                    var nextResult = NextPointer(
                                                 pointerCurves.Height,
                                                 prev);

                    // Each corner branch appends a one-point line curve at that corner's
                    // coordinates, so the outline bends around the grid corner instead of cutting
                    // across it.
                    if (nextResult.FindPoint == FindPointNames.LeftTop)
                    {
                        var curve = new Curve
                                    {
                                        PathStatus = PathStatus.Line
                                    };
                        curve.Add(
                                  new SKPoint(
                                              (float) _grids.LeftTop.X,
                                              (float) _grids.LeftTop.Y));
                        curves.Add(curve);

                        // The pointer handed back at a corner can itself be the chain's start, for
                        // example when the first curve began on the side just past the corner; the
                        // outline is then closed here.
                        if (nextResult.Pointer == beginPoint)
                        {
                            result.Add(curves);
                            break;
                        }

                        // From here, the cross-point test below decides whether a curve begins
                        // right after the corner; if that side has no crossing, the next pass
                        // keeps walking from the corner side.
                        prev = nextResult.Pointer;
                    }

                    else if (nextResult.FindPoint == FindPointNames.LeftBottom)
                    {
                        var curve = new Curve
                                    {
                                        PathStatus = PathStatus.Line
                                    };
                        curve.Add(
                                  new SKPoint(
                                              (float) _grids.LeftBottom.X,
                                              (float) _grids.LeftBottom.Y));
                        curves.Add(curve);

                        if (nextResult.Pointer == beginPoint)
                        {
                            result.Add(curves);
                            break;
                        }

                        prev = nextResult.Pointer;
                    }

                    else if (nextResult.FindPoint == FindPointNames.RightTop)
                    {
                        var curve = new Curve
                                    {
                                        PathStatus = PathStatus.Line
                                    };
                        curve.Add(
                                  new SKPoint(
                                              (float) _grids.RightTop.X,
                                              (float) _grids.RightTop.Y));
                        curves.Add(curve);

                        if (nextResult.Pointer == beginPoint)
                        {
                            result.Add(curves);
                            break;
                        }

                        prev = nextResult.Pointer;
                    }

                    else if (nextResult.FindPoint == FindPointNames.RightBottom)
                    {
                        var curve = new Curve
                                    {
                                        PathStatus = PathStatus.Line
                                    };
                        curve.Add(
                                  new SKPoint(
                                              (float) _grids.RightBottom.X,
                                              (float) _grids.RightBottom.Y));
                        curves.Add(curve);

                        if (nextResult.Pointer == beginPoint)
                        {
                            result.Add(curves);
                            break;
                        }

                        prev = nextResult.Pointer;
                    }

                    // Read for both kinds of stop. After a side stop it is the crossing
                    // NextPointer found. After a corner stop it tells whether a curve starts on
                    // the corner side.
                    var crossPoint // 한 곡선을 끝까지 찾는 과정.
                        = _grids[
                             nextResult.Pointer.RowIndex,
                             nextResult.Pointer.ColumnIndex]
                           .Sides[(int) nextResult.Pointer.SideName]
                           .CrossPoint;

                    // With no cross point here, the outer loop simply walks on from prev.
                    if (crossPoint != null)
                    {
                        // Reaching the first curve's start pointer closes the chain, and the
                        // current group becomes one outline.
                        if (nextResult.Pointer == beginPoint)
                        {
                            result.Add(curves);
                            break;
                        }

                        // Takes the first curve, in index order, that has an end at this pointer.
                        // A match on EndPoints[0] appends the curve forward and continues from
                        // EndPoints[1]. A match on EndPoints[1] appends it reversed and continues
                        // from EndPoints[0]. If nothing matches, prev keeps its value.
                        for (var i = 0; i < pointerCurves.Count; ++i)
                        {
                            if (pointerCurves[i].EndPoints[0] == nextResult.Pointer)
                            {
                                curves.Add(
                                           _grids, 
                                           pointerCurves[i], 
                                           OrderDirection.Forward);
                                pointerCurves[i].IsUsed = true;
                                prev                    = pointerCurves[i].EndPoints[1];
                                break;
                            }

                            if (pointerCurves[i].EndPoints[1] == nextResult.Pointer)
                            {
                                curves.Add(
                                           _grids, 
                                           pointerCurves[i], 
                                           OrderDirection.Reverse);
                                pointerCurves[i].IsUsed = true;
                                prev                    = pointerCurves[i].EndPoints[0];
                                break;
                            }
                        }
                    }
                }
            }

            // Added whenever the grid's edge test passes for the height, no matter how many chains
            // were built above.
            var edgeCurves = GetGridsEdgeCurve(
                                               height);
            if (edgeCurves != null)
            {
                result.Add(edgeCurves);
            }

            return result;
        }

        /// <summary>
        /// Returns one group holding a single line curve through the four grid corners in the order
        /// left-bottom, left-top, right-top, right-bottom. Returns null when IsEdgeAllHigh is false
        /// for the height; Closing skips a null result.
        /// </summary>
        public Curves GetGridsEdgeCurve(double height)
        {
            if (_grids.IsEdgeAllHigh(height))
            {
                var fullRect = new Curve
                               {
                                   PathStatus = PathStatus.Line
                               };

                fullRect.Add(
                             new SKPoint(
                                         (float) _grids.LeftBottom.X,
                                         (float) _grids.LeftBottom.Y));

                fullRect.Add(
                             new SKPoint(
                                         (float) _grids.LeftTop.X,
                                         (float) _grids.LeftTop.Y));

                fullRect.Add(
                             new SKPoint(
                                         (float) _grids.RightTop.X,
                                         (float) _grids.RightTop.Y));

                fullRect.Add(
                             new SKPoint(
                                         (float) _grids.RightBottom.X,
                                         (float) _grids.RightBottom.Y));

                var edgeCurves = new Curves();
                edgeCurves.Add(fullRect);
                return edgeCurves;
            }

            return null;
        }

        /// <summary>
        /// Chooses which way NextPointer walks along the boundary from prev. When the side's two
        /// vertices lie on opposite sides of desiredZ, the walk heads toward the High vertex: Begin
        /// High with End Low gives EndToBegin, and the reverse gives BeginToEnd. Otherwise the
        /// checks below recognise the corner pointers that NextPointer hands back and carry the
        /// walk around that corner. Anything else falls through to EndToBegin.
        /// </summary>
        private static Direction GetDirection(
            double    desiredZ, 
            Grids     grids, 
            Side      side, 
            Pointer   prev)
        {
            if (side.Begin.GetSign(desiredZ) == Sign.High && side.End.GetSign(desiredZ) == Sign.Low)
            {
                return Direction.EndToBegin;
            }

            if (side.Begin.GetSign(desiredZ) == Sign.Low && side.End.GetSign(desiredZ) == Sign.High)
            {
                return Direction.BeginToEnd;
            }

            // RowIndex runs across the width and ColumnIndex up the height, and NextPointer treats
            // ColumnIndex 0 as the bottom row. Example: walking EndToBegin down the left edge ends
            // at LeftBottom with (0,0,BottomSide), and BeginToEnd then moves the walk along the
            // bottom with RowIndex rising.
            if (prev.RowIndex == 0 && prev.ColumnIndex == 0 && prev.SideName == SideNames.BottomSide)
            {
                return Direction.BeginToEnd;
            }

            // Reached RightBottom moving along the bottom edge, so the walk goes up the right
            // edge.
            if (prev.RowIndex == grids.NumOfWidthGrids  - 1 && prev.ColumnIndex == 0 && prev.SideName == SideNames.RightSide)
            {
                return Direction.BeginToEnd;
            }

            // Reached RightTop coming up the right edge, so the walk goes back along the top with
            // RowIndex falling.
            if (prev.RowIndex == grids.NumOfWidthGrids - 1 && prev.ColumnIndex == grids.NumOfHeightGrids - 1 &&
                prev.SideName == SideNames.TopSide)
            {
                return Direction.EndToBegin;
            }

            // Reached LeftTop moving along the top with RowIndex falling, so the walk goes down
            // the left edge.
            if (prev.RowIndex == 0 && prev.ColumnIndex == grids.NumOfHeightGrids - 1 && prev.SideName == SideNames.LeftSide)
            {
                return Direction.EndToBegin;
            }

            // The opposite turning sense: LeftBottom was reached along the bottom with RowIndex
            // falling, so the walk goes up the left edge.
            if (prev.RowIndex == 0 && prev.ColumnIndex == 0 && prev.SideName == SideNames.LeftSide)
            {
                return Direction.BeginToEnd;
            }

            // Reached LeftTop coming up the left edge, so the walk goes along the top with
            // RowIndex rising.
            if (prev.RowIndex == 0 && prev.ColumnIndex == grids.NumOfHeightGrids - 1 && prev.SideName == SideNames.TopSide)
            {
                return Direction.BeginToEnd;
            }

            // At the top-right cell, the TopSide pointer was already matched above, so in practice
            // this applies to RightSide. That is the pointer handed back after moving along the
            // top with RowIndex rising, and the walk then goes down the right edge.
            if (prev.RowIndex == grids.NumOfWidthGrids - 1 && prev.ColumnIndex == grids.NumOfHeightGrids - 1)
            {
                switch (prev.SideName)
                {
                    case SideNames.RightSide:
                    case SideNames.TopSide:
                        return Direction.EndToBegin;
                }
            }

            // The fallback also covers (W-1,0,BottomSide), the pointer handed back after coming
            // down the right edge, from which the walk runs along the bottom with RowIndex
            // falling.
            return Direction.EndToBegin;
        }

        /// <summary>
        /// Steps prev one boundary cell at a time: EndToBegin lowers the index along the edge and
        /// BeginToEnd raises it. The walk stops at the first side with a cross point, or at the
        /// last cell of the edge, where it reports the corner and hands back the corner cell's side
        /// on the adjoining edge. Only the index along the edge changes, so prev must already lie
        /// on the outer boundary. Example: (1,0,BottomSide) walking EndToBegin checks
        /// (0,0,BottomSide); if that side has no crossing, the walk returns LeftBottom with
        /// (0,0,LeftSide).
        /// </summary>
        private NextPointerResult NextPointer(
            double    height, 
            Pointer prev)
        {
            // The direction is fixed once, from the starting side; the cells stepped onto later
            // are not re-tested.
            var side      = _grids.GetSide(
                                           prev);
            var direction = GetDirection(
                                         height, 
                                         _grids,
                                         side, 
                                         prev);

            while (true)
            {
                // EndToBegin: at index 0 the walk has reached a corner and returns; otherwise the
                // index along the edge drops by one.
                if (direction == Direction.EndToBegin)
                {
                    if (prev.SideName == SideNames.LeftSide)
                    {
                        if (prev.ColumnIndex == 0)
                        {
                            // The returned pointer is the corner cell's side on the next edge,
                            // which GetDirection uses to turn the walk onto that edge.
                            return new NextPointerResult
                                   {
                                       FindPoint = FindPointNames.LeftBottom, 
                                       Pointer = new Pointer(
                                                             0, 
                                                             0, 
                                                             SideNames.BottomSide)
                                   };
                        }

                        prev.ColumnIndex--;
                    }
                    else if (prev.SideName == SideNames.RightSide)
                    {
                        if (prev.ColumnIndex == 0)
                        {
                            return new NextPointerResult
                                   {
                                       FindPoint = FindPointNames.RightBottom,
                                       Pointer = new Pointer(
                                                             _grids.NumOfWidthGrids - 1,
                                                             0, 
                                                             SideNames.BottomSide)
                                   };
                        }

                        prev.ColumnIndex--;
                    }
                    else if (prev.SideName == SideNames.TopSide)
                    {
                        if (prev.RowIndex == 0)
                        {
                            return new NextPointerResult
                                   {
                                       FindPoint = FindPointNames.LeftTop,
                                       Pointer = new Pointer(
                                                             0,
                                                             _grids.NumOfHeightGrids - 1,
                                                             SideNames.LeftSide)
                                   };
                        }

                        prev.RowIndex--;
                    }
                    else if (prev.SideName == SideNames.BottomSide)
                    {
                        if (prev.RowIndex == 0)
                        {
                            return new NextPointerResult
                                   {
                                       FindPoint = FindPointNames.LeftBottom,
                                       Pointer = new Pointer(
                                                             0,
                                                             0,
                                                             SideNames.LeftSide)
                                   };
                        }

                        prev.RowIndex--;
                    }
                }
                else
                {
                    // BeginToEnd mirrors the branch above. It stops at NumOfHeightGrids - 1 for
                    // left and right sides and at NumOfWidthGrids - 1 for top and bottom sides.
                    if (prev.SideName == SideNames.LeftSide)
                    {
                        if (prev.ColumnIndex == _grids.NumOfHeightGrids - 1)
                        {
                            return new NextPointerResult
                                   {
                                       FindPoint = FindPointNames.LeftTop,
                                       Pointer = new Pointer(
                                                             0,
                                                             _grids.NumOfHeightGrids - 1,
                                                             SideNames.TopSide)
                                   };
                        }

                        prev.ColumnIndex++;
                    }
                    else if (prev.SideName == SideNames.RightSide)
                    {
                        if (prev.ColumnIndex == _grids.NumOfHeightGrids - 1)
                        {
                            return new NextPointerResult
                                   {
                                       FindPoint = FindPointNames.RightTop,
                                       Pointer = new Pointer(
                                                             _grids.NumOfWidthGrids - 1,
                                                             _grids.NumOfHeightGrids - 1,
                                                             SideNames.TopSide)
                                   };
                        }

                        prev.ColumnIndex++;
                    }
                    else if (prev.SideName == SideNames.TopSide)
                    {

                        if (prev.RowIndex == _grids.NumOfWidthGrids - 1)
                        {
                            return new NextPointerResult
                                   {
                                       FindPoint = FindPointNames.RightTop,
                                       Pointer = new Pointer(
                                                             _grids.NumOfWidthGrids - 1,
                                                             _grids.NumOfHeightGrids - 1,
                                                             SideNames.RightSide)
                                   };
                        }

                        prev.RowIndex++;
                    }
                    else if (prev.SideName == SideNames.BottomSide)

                    {
                        if (prev.RowIndex == _grids.NumOfWidthGrids - 1)
                        {
                            return new NextPointerResult
                                   {
                                       FindPoint = FindPointNames.RightBottom,
                                       Pointer = new Pointer(
                                                             _grids.NumOfWidthGrids - 1,
                                                             0,
                                                             SideNames.RightSide)
                                   };
                        }

                        prev.RowIndex++;
                    }
                }

                // Only sides reached by stepping are tested, so the starting side itself is never
                // reported and the walk cannot stop where it began.
                side = _grids.GetSide(
                                      prev);
                if (side.CrossPoint != null)
                {
                    // The side's name is copied into FindPoint; Closing treats all four side
                    // values alike.
                    switch (prev.SideName)
                    {
                        case SideNames.LeftSide:
                            return new NextPointerResult
                                   {
                                       FindPoint = FindPointNames.LeftSide, Pointer = prev
                                   };
                        case SideNames.RightSide:
                            return new NextPointerResult
                                   {
                                       FindPoint = FindPointNames.RightSide, Pointer = prev
                                   };
                        case SideNames.TopSide:
                            return new NextPointerResult
                                   {
                                       FindPoint = FindPointNames.TopSide, Pointer = prev
                                   };
                        case SideNames.BottomSide:
                            return new NextPointerResult
                                   {
                                       FindPoint = FindPointNames.BottomSide, Pointer = prev
                                   };
                        default:
                            // Reached only for a SideNames value outside the four sides.
                            throw new NotImplementedException();
                    }
                }
            }
        }
    }
}
