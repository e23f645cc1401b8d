/*
 * Decides whether two Objective positions on the node grid can be joined by straight runs with at
 * most two turns, and can draw the route it finds. A run is blocked by any node whose state is
 * NodeState.Captured. BFSearch is the entry point: it resets the per-call flags, orders the two
 * ends left-to-right or bottom-to-top, and passes them to RightSearch when their columns differ or
 * to TopSearch when they share a column. Both searches query MapData<Map>.instance.nodeList, try
 * shapes with fewer turns before two-turn shapes in a fixed order, and return at the first clear
 * one. Drawing goes through HorizontalDraw, VerticalDraw and ObjectiveDraw on the same map
 * instance and runs only while the displayPath field is true.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// 4각도 ( 상각도, 하각도, 수평, 수직 ) 경로 탐색
/// </summary>
public class Matrix
{

    /// <summary>
    /// BFSearch sets these to record which branch reported a route. LSearch and RSearch hold the
    /// two argument orders passed to RightSearch, and TSearch and BSearch the two orders passed to
    /// TopSearch. The branches exclude each other, so at most one is set per call, and BFSearch ORs
    /// all four into its result.
    /// </summary>
    bool LSearch = false;
    bool RSearch = false;
    bool TSearch = false;
    bool BSearch = false;

    /// <summary>
    /// When false, RightSearch and TopSearch still decide reachability but skip every draw call.
    /// Reset sets it to true and BFSearch then overwrites it. A direct call to RightSearch or
    /// TopSearch therefore uses whatever value the last BFSearch left.
    /// </summary>
    bool displayPath = true;

    /// <summary>
    /// Clears the four branch flags so a true left over from an earlier call cannot leak into the
    /// OR at the end of BFSearch.
    /// </summary>
    void Reset()
    {
        LSearch = false;
        RSearch = false;
        TSearch = false;
        BSearch = false;
        displayPath = true;
    }

    /// <summary>
    /// Classifies the pair by exact y: equal gives HAngle, begin above end gives DAngle, begin
    /// below end gives UAngle. Example: begin (2,3), end (4,1) gives DAngle. Because the test uses
    /// ==, two positions count as one row only when their y floats match exactly, and the same
    /// holds for every row and column comparison below.
    /// </summary>
    SearchType GetType(Objective begin, Objective end)
    {
        SearchType type;
        if (begin.transform.position.y == end.transform.position.y )
        {
            type = SearchType.HAngle;
        }
        else if (begin.transform.position.y > end.transform.position.y)
        {
            type = SearchType.DAngle;
        }
        else
        {
            type = SearchType.UAngle;
        }
        return type;
    }

    /// <summary>
    /// The outcome is written through the ref parameter rather than returned, and display decides
    /// whether a found route is drawn. Example: start (4,1), end (2,3) have different x and start.x
    /// is larger, so RightSearch(end, start) runs with begin (2,3) and end (4,1), and LSearch takes
    /// its return value.
    /// </summary>
    public void BFSearch(ref bool result,Objective start, Objective end, bool display = true)
    {
        Reset();
        displayPath = display;
        // Puts the arguments in order so that RightSearch always gets the end with the smaller x
        // as begin, and TopSearch always gets the end with the smaller y as begin. Both searches
        // only build routes under that ordering.
        var startX = start.transform.position.x > end.transform.position.x ? SearchingMethod.Left : SearchingMethod.Right;
        var startY = start.transform.position.y > end.transform.position.y ? SearchingMethod.Top : SearchingMethod.Bottom;

        // Different columns go to RightSearch. The following block needs equal x, so exactly one
        // of the two blocks runs.
        if (start.transform.position.x != end.transform.position.x)
        {
            switch (startX)
            {
                case SearchingMethod.Left:
                    LSearch = RightSearch(end, start);
                    break;
                case SearchingMethod.Right:
                    RSearch = RightSearch(start, end);
                    break;
            }
        }

        // Same column: the lower end becomes begin. If start and end also share y, startY is
        // Bottom and TopSearch(start, end) runs. Its first query then selects nothing, so it
        // reports a route.
        if (start.transform.position.x == end.transform.position.x)
        {
            switch (startY)
            {
                case SearchingMethod.Top:
                    TSearch = TopSearch(end, start);
                    break;
                case SearchingMethod.Bottom:
                    BSearch = TopSearch(start, end);
                    break;
            }
        }

        // Only the flag of the branch that ran can be true, because Reset cleared the rest.
        result = (LSearch || RSearch || TSearch || BSearch) ? true : false;
       
    }

    /// <summary>
    /// Searches for a route between two ends in different columns and expects begin to have the
    /// smaller x, as BFSearch arranges. The vertical relation chosen by GetType selects one of
    /// three shape families. Inside each family the first clear shape returns true, after drawing
    /// it when displayPath is set. Falling out of the switch returns false.
    /// </summary>
    public bool RightSearch(Objective begin, Objective end)
    {

        // Picks the shape family: end above, below, or on begin's row.
        SearchType type = GetType(begin, end);

        // Scratch lists shared by every stage. first and second hold candidate turn nodes on
        // begin's and end's side, sorted nearest-first. firstLine and secondLine collect the nodes
        // handed to the draw calls. Each stage clears them before use.
        List<Node> first = new List<Node>();
        List<Node> second = new List<Node>();
        List<Node> firstLine = new List<Node>();
        List<Node> secondLine = new List<Node>();

        switch (type)
        {
            #region 상각도...
            // End is up and to the right of begin. The stages run in order: the two L-shapes, then
            // U-shapes reaching above end or below begin, then shapes that go out left of begin or
            // right of end, then Z-shapes that turn inside the rectangle between the ends.
            case SearchType.UAngle:
                #region Search Event Delegate
                // Selects the nodes on the route up begin's column to end's row and then right to
                // end. && binds tighter than ||, so the filter is (begin's column, begin.y < y <=
                // end.y) OR (end's row, begin.x <= x < end.x). Example: begin (0,0), end (3,2)
                // selects (0,1), (0,2), (1,2), (2,2). The corner (0,2) meets both halves but is
                // yielded once.
                var query_Upper_Linear = MapData<Map>.instance.nodeList.Where(node =>
                    node.transform.position.x == begin.transform.position.x
                    && (node.transform.position.y <= end.transform.position.y
                    && node.transform.position.y > begin.transform.position.y)
                   || (node.transform.position.x >= begin.transform.position.x
                   && node.transform.position.x < end.transform.position.x)
                   && node.transform.position.y == end.transform.position.y
                );

                // Selects the other L-shape: right along begin's row to end's column, then up that
                // column to end. The filter is (begin's row, begin.x < x <= end.x) OR (end's
                // column, begin.y <= y < end.y). For begin (0,0), end (3,2) it selects (1,0),
                // (2,0), (3,0), (3,1), with (3,0) as the corner.
                var query_Heig_Liner = MapData<Map>.instance.nodeList.Where(node =>
                    (node.transform.position.x <= end.transform.position.x
                    && node.transform.position.x > begin.transform.position.x)
                && node.transform.position.y == begin.transform.position.y
                   || node.transform.position.x == end.transform.position.x
                   && node.transform.position.y >= begin.transform.position.y
                   && node.transform.position.y < end.transform.position.y
                );
                #endregion

                // One Captured node anywhere on the L blocks it. An empty selection counts as
                // clear, because Any on nothing is false.
                if (!query_Upper_Linear.Any(node => node.state == NodeState.Captured))
                {
                    if (displayPath)
                    {
                        // Splits the selection back into its row part and its column part for
                        // drawing. The corner passes both filters, so both draw calls receive it.
                        var hor = query_Upper_Linear.Where(node => node.transform.position.x >= begin.transform.position.x
                    && node.transform.position.x < end.transform.position.x
                   && node.transform.position.y == end.transform.position.y
                   );

                        var vertical = query_Upper_Linear.Where(node => node.transform.position.x == begin.transform.position.x
                    && node.transform.position.y <= end.transform.position.y
                    && node.transform.position.y > begin.transform.position.y
                   );
                        // Both pieces of the L are drawn with half-unit offsets of opposite sign.
                        MapData<Map>.instance.HorizontalDraw(hor, .5f);
                        MapData<Map>.instance.VerticalDraw(vertical, -0.5f);
                    }
                    return true;
                }
                // Tried only after the up-then-right L is blocked.
                if (!query_Heig_Liner.Any(node => node.state == NodeState.Captured))
                {
                    if (displayPath)
                    {
                        // Row part of the right-then-up L. The corner (end.x, begin.y) also passes
                        // the column filter below.
                        var hor = query_Heig_Liner.Where(node => node.transform.position.x <= end.transform.position.x
                    && node.transform.position.x > begin.transform.position.x
                    && node.transform.position.y == begin.transform.position.y
                   );

                        var vertical = query_Heig_Liner.Where(node => node.transform.position.x == end.transform.position.x
                    && node.transform.position.y >= begin.transform.position.y
                    && node.transform.position.y < end.transform.position.y
                   );
                        // The offsets here have the opposite signs from the first L.
                        MapData<Map>.instance.HorizontalDraw(hor, -0.5f);
                        MapData<Map>.instance.VerticalDraw(vertical, 0.5f);
                    }
                    return true;
                }


                #region 상각도 ( 도착지 하 거리 > 도착지 상 거리 )
                // Begin's column above begin, nearest first. OrderByDescending followed by Reverse
                // yields ascending y. Example: nodes at y 3, 1, 2 come out as 1, 2, 3, so index 0
                // is the row just above begin.
                var first_Top_Query = MapData<Map>.instance.nodeList
                  .Where(node => node.transform.position.x == begin.transform.position.x
                  && node.transform.position.y > begin.transform.position.y)
                  .OrderByDescending(node => node.transform.position.y)
                  .Reverse();

                // End's column above end, also nearest first.
                var first_Bottom_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.x == end.transform.position.x
                    && node.transform.position.y > end.transform.position.y)
                    .OrderByDescending(node => node.transform.position.y)
                    .Reverse();

                // This U goes up from begin, past end's row, and then comes back down into end. So
                // the stretch of begin's column from just above begin up to and including end's
                // row must be free before any turn row is tried.
                var first_WhereVertical = first_Top_Query.Where(node => node.transform.position.y <= end.transform.position.y);
                if (!first_WhereVertical.Any(node => node.state == NodeState.Captured))
                {
                    first.Clear();
                    second.Clear();
                    // Candidate turn rows are the rows above end in both columns. Index i pairs
                    // the node in begin's column with the node in end's column on the same row.
                    // That holds when both columns have a node on every row above end. The loop
                    // runs over second.Count but reads first[i], so first must be at least as long
                    // as second.
                    first.AddRange(first_Top_Query.Where(node => node.transform.position.y > end.transform.position.y));
                    second.AddRange(first_Bottom_Query);

                    for (int i = 0; i < second.Count; i++)
                    {
                        // Once either column is blocked at row i, every higher row must pass
                        // through that node. So this U is abandoned instead of trying further up.
                        if (first[i].state == NodeState.Captured
                            || second[i].state == NodeState.Captured)
                        {
                            break;
                        }
                        else
                        {
                            // Nodes strictly between the two columns on the turn row, that is, the
                            // horizontal run of the U.
                            var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                            node.transform.position.x > first[i].transform.position.x
                            && node.transform.position.x < second[i].transform.position.x
                            && node.transform.position.y == first[i].transform.position.y
                            );

                            // A clear middle opens the route: begin, up to row i, across, down to
                            // end. Example: begin (0,0), end (2,1), nodes on rows 0 to 3. first is
                            // (0,2),(0,3) and second is (2,2),(2,3). At i = 0 the middle is (1,2);
                            // if it is free, the route turns at (0,2) and (2,2).
                            if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                            {
                                if (displayPath)
                                {
                                    firstLine.Clear();
                                    secondLine.Clear();
                                    // The vertical pieces are begin's column between begin and the
                                    // turn row, and end's column between end and the turn row. The
                                    // horizontal piece is the middle plus the turn node on end's
                                    // side. In the example above that gives (0,1) as the only
                                    // vertical node and (1,2), (2,2) across.
                                    secondLine.AddRange(first_Top_Query.Where(node => node.transform.position.y < first[i].transform.position.y));
                                    secondLine.AddRange(first_Bottom_Query.Where(node => node.transform.position.y < second[i].transform.position.y));
                                    firstLine.AddRange(second_Middle_Query);
                                    firstLine.Add(second[i]);

                                    MapData<Map>.instance.VerticalDraw(secondLine, 0.5f);
                                    MapData<Map>.instance.HorizontalDraw(firstLine, -0.5f);

                                    // Marks where the route meets each end. The position is moved
                                    // half a unit along y toward the side the route uses (above,
                                    // here) and given 90 on Z. Throughout this class a y shift
                                    // always comes with that rotation, and an x shift with
                                    // Vector3.zero.
                                    MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.y + 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                                    MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.y + 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                                }
                                return true;
                            }
                        }
                    }
                }
                #endregion

                #region 상각도 ( 도착지 상 거리 > 도착지 하 거리 )
                // Begin's column below begin, nearest first. OrderByDescending alone already puts
                // the highest y, the row just under begin, at index 0.
                var second_Top_Query = MapData<Map>.instance.nodeList
                  .Where(node => node.transform.position.x == begin.transform.position.x
                  && node.transform.position.y < begin.transform.position.y)
                  .OrderByDescending(node => node.transform.position.y);

                // End's column below end, also nearest first.
                var second_Bottom_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.x == end.transform.position.x
                    && node.transform.position.y < end.transform.position.y)
                    .OrderByDescending(node => node.transform.position.y);

                // Mirror of the previous U. This one goes down below begin and then up end's
                // column, so end's column from just below end down to begin's row must be free
                // first.
                var second_WhereVertical = second_Bottom_Query.Where(node => node.transform.position.y >= begin.transform.position.y);
                if (!second_WhereVertical.Any(node => node.state == NodeState.Captured))
                {
                    first.Clear();
                    second.Clear();
                    // Turn rows are the rows below begin. second is trimmed to end's column below
                    // begin.y so that both lists start on the row just under begin.
                    first.AddRange(second_Top_Query);
                    second.AddRange(second_Bottom_Query.Where(node => node.transform.position.y < begin.transform.position.y));

                    // The loop is bounded by first.Count and reads second[i], so second needs at
                    // least as many entries as first.
                    for (int i = 0; i < first.Count; i++)
                    {
                        // A blocked node in either column cuts off every lower row as well.
                        if (first[i].state == NodeState.Captured
                            || second[i].state == NodeState.Captured)
                        {
                            break;
                        }
                        else
                        {
                            // Horizontal run on turn row i, strictly between the two columns.
                            var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                            node.transform.position.y == first[i].transform.position.y
                            && node.transform.position.x > first[i].transform.position.x
                            && node.transform.position.x < second[i].transform.position.x);

                            if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                            {
                                if (displayPath)
                                {
                                    firstLine.Clear();
                                    secondLine.Clear();
                                    // The vertical pieces here lie above the turn row: begin's
                                    // column up to begin, and end's column up to end. The second
                                    // piece includes the stretch already checked by
                                    // second_WhereVertical.
                                    firstLine.AddRange(second_Middle_Query);
                                    firstLine.Add(second[i]);
                                    secondLine.AddRange(second_Top_Query.Where(node => node.transform.position.y > first[i].transform.position.y));
                                    secondLine.AddRange(second_Bottom_Query.Where(node => node.transform.position.y > second[i].transform.position.y));
                                    MapData<Map>.instance.VerticalDraw(secondLine, -0.5f);
                                    MapData<Map>.instance.HorizontalDraw(firstLine, -0.5f);

                                    // Both ends are met from below, so both marks shift half a
                                    // unit down.
                                    MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.y - 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                                    MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.y - 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                                }
                                return true;
                            }
                            continue;
                        }
                    }
                }
                #endregion





                #region 하각도....
                // Begin's row left of begin, nearest first (descending x).
                var third_Left_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y == begin.transform.position.y
                    && node.transform.position.x < begin.transform.position.x)
                    .OrderByDescending(node => node.transform.position.x);

                // End's row left of end, nearest first.
                var third_Right_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y == end.transform.position.y
                    && node.transform.position.x < end.transform.position.x)
                    .OrderByDescending(node => node.transform.position.x);

                // This shape goes left from begin, up a column, then right along end's row into
                // end. So end's row from begin's column up to end must be free first.
                var third_Horzontal = third_Right_Query.Where(node => node.transform.position.x >= begin.transform.position.x);
                if (!third_Horzontal.Any(node => node.state == NodeState.Captured))
                {
                    first.Clear();
                    second.Clear();
                    first.AddRange(third_Left_Query);
                    // Turn columns are those left of begin. second is trimmed to end's row left of
                    // begin.x so that first[i] and second[i] share column i.
                    second.AddRange(third_Right_Query.Where(node => node.transform.position.x < begin.transform.position.x));

                    // Bounded by first.Count while reading second[i].
                    for (int i = 0; i < first.Count; i++)
                    {
                        if (first[i].state == NodeState.Captured
                            || second[i].state == NodeState.Captured)
                        {
                            // A blocked corner at column i also blocks every column further left.
                            break;
                        }
                        else
                        {
                            // Vertical run in column i, strictly between begin's row and end's
                            // row.
                            var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                            node.transform.position.x == first[i].transform.position.x
                            && node.transform.position.y > begin.transform.position.y
                            && node.transform.position.y < end.transform.position.y);

                            if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                            {
                                if (displayPath)
                                {
                                    firstLine.Clear();
                                    secondLine.Clear();
                                    // firstLine becomes the vertical piece (end-side corner plus
                                    // middle). secondLine holds the horizontal pieces between each
                                    // corner and its end. The begin-side corner first[i] is in
                                    // neither list.
                                    firstLine.Add(second[i]);
                                    firstLine.AddRange(second_Middle_Query);
                                    secondLine.AddRange(third_Left_Query.Where(node => node.transform.position.x > first[i].transform.position.x));
                                    secondLine.AddRange(third_Right_Query.Where(node => node.transform.position.x > second[i].transform.position.x));
                                    MapData<Map>.instance.HorizontalDraw(secondLine, -0.5f);
                                    MapData<Map>.instance.VerticalDraw(firstLine, -0.5f);

                                    // Both ends are met from the left, so both marks shift half a
                                    // unit toward smaller x with no rotation.
                                    MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.x - 0.5f, Vector.X), Vector3.zero);
                                    MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.x - 0.5f, Vector.X), Vector3.zero);
                                }
                                return true;
                            }
                        }
                    }
                }

                // Begin's row right of begin, nearest first (ascending x via OrderByDescending
                // then Reverse).
                var fourth_Left_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y == begin.transform.position.y
                    && node.transform.position.x > begin.transform.position.x)
                    .OrderByDescending(node => node.transform.position.x)
                    .Reverse();

                // End's row right of end, nearest first.
                var fourth_Right_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y == end.transform.position.y
                    && node.transform.position.x > end.transform.position.x)
                    .OrderByDescending(node => node.transform.position.x)
                    .Reverse();

                // This shape runs right along begin's row past end's column, turns up, and comes
                // back left into end. So begin's row up to and including end's column must be free
                // first.
                var fourth_Horzontal = fourth_Left_Query.Where(node => node.transform.position.x <= end.transform.position.x);
                if (!fourth_Horzontal.Any(node => node.state == NodeState.Captured))
                {
                    first.Clear();
                    second.Clear();
                    // Turn columns are right of end.x. first is trimmed so that it starts on the
                    // same column as second, just right of end.
                    first.AddRange(fourth_Left_Query.Where(node => node.transform.position.x > end.transform.position.x));
                    second.AddRange(fourth_Right_Query);

                    // Bounded by first.Count while reading second[i].
                    for (int i = 0; i < first.Count; i++)
                    {
                        if (first[i].state == NodeState.Captured
                            || second[i].state == NodeState.Captured)
                        {
                            // A blocked corner at column i also blocks every column further right.
                            break;
                        }
                        else
                        {
                            // Vertical run in column i between the two rows.
                            var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                            node.transform.position.x == first[i].transform.position.x
                            && node.transform.position.y > begin.transform.position.y
                            && node.transform.position.y < end.transform.position.y);

                            if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                            {
                                if (displayPath)
                                {
                                    firstLine.Clear();
                                    secondLine.Clear();
                                    // The horizontal pieces are the row segments left of each
                                    // corner; the vertical piece is the end-side corner plus the
                                    // middle.
                                    firstLine.AddRange(fourth_Left_Query.Where(node => node.transform.position.x < first[i].transform.position.x));
                                    firstLine.AddRange(fourth_Right_Query.Where(node => node.transform.position.x < second[i].transform.position.x));
                                    secondLine.Add(second[i]);
                                    secondLine.AddRange(second_Middle_Query);

                                    MapData<Map>.instance.HorizontalDraw(firstLine, 0.5f);
                                    MapData<Map>.instance.VerticalDraw(secondLine, -0.5f);

                                    // Both ends are met from the right, so both marks shift +0.5
                                    // on x.
                                    MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.x + 0.5f, Vector.X), Vector3.zero);
                                    MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.x + 0.5f, Vector.X), Vector3.zero);
                                }
                                return true;
                            }
                        }
                    }
                }

                // Begin's column strictly between the two rows, lowest first. These are the rows
                // where a Z-shape (up, across, up) can cross over.
                var fifth_Left_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y > begin.transform.position.y
                    && node.transform.position.y < end.transform.position.y
                    && node.transform.position.x == begin.transform.position.x)
                    .OrderByDescending(node => node.transform.position.y)
                    .Reverse();

                // End's column over the same rows. For a full grid, first[i] and second[i] share a
                // y.
                var fifth_Right_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y > begin.transform.position.y
                    && node.transform.position.y < end.transform.position.y
                    && node.transform.position.x == end.transform.position.x)
                    .OrderByDescending(node => node.transform.position.y)
                    .Reverse();

                // No up-front check here; the per-row tests below cover both columns.
                first.Clear();
                second.Clear();
                first.AddRange(fifth_Left_Query);
                second.AddRange(fifth_Right_Query);

                // Bounded by first.Count while reading second[i].
                for (int i = 0; i < first.Count; i++)
                {
                    // A Captured node in begin's column at row i also blocks every higher row, so
                    // the scan stops.
                    if (first[i].state == NodeState.Captured)
                    {
                        break;
                    }

                    // End's column above row i, up to end, must be free for the final upward run.
                    // If that stretch or a corner at row i is blocked, a higher row may still work
                    // because the remaining stretch gets shorter. So the loop continues instead of
                    // stopping.
                    var fifth_Vertical = fifth_Right_Query.Where(node => node.transform.position.y > first[i].transform.position.y);
                    if (fifth_Vertical.Any(node => node.state == NodeState.Captured)
                        || first[i].state == NodeState.Captured
                        || second[i].state == NodeState.Captured)
                    {
                        continue;
                    }

                    // Horizontal run on row i, strictly between begin's and end's columns.
                    var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                    node.transform.position.x > begin.transform.position.x
                    && node.transform.position.x < end.transform.position.x
                    && node.transform.position.y == first[i].transform.position.y);

                    if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                    {
                        if (displayPath)
                        {
                            // The horizontal piece includes the begin-side corner first[i]. The
                            // two vertical pieces, begin's column below row i and end's column
                            // above it, are drawn with opposite offsets. Example: begin (0,0), end
                            // (2,3), turn row 1 draws (0,1),(1,1) across, nothing below on begin's
                            // side, and (2,2) on end's side.
                            firstLine.Clear();
                            firstLine.Add(first[i]);
                            firstLine.AddRange(second_Middle_Query);
                            secondLine.Clear();
                            secondLine.AddRange(fifth_Left_Query.Where(node => node.transform.position.y < first[i].transform.position.y));
                            MapData<Map>.instance.VerticalDraw(secondLine, 0.5f);
                            secondLine.Clear();
                            secondLine.AddRange(fifth_Right_Query.Where(node => node.transform.position.y > first[i].transform.position.y));
                            MapData<Map>.instance.VerticalDraw(secondLine, -0.5f);
                            MapData<Map>.instance.HorizontalDraw(firstLine, 0.5f);

                            // The route leaves begin upward (+0.5) and enters end from below
                            // (-0.5).
                            MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.y + 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                            MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.y - 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                        }
                        return true;
                    }
                }


                // Begin's row strictly between the two columns, left to right. These are the
                // columns where a Z-shape (right, up, right) can climb.
                var sixth_Left_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y == begin.transform.position.y
                    && node.transform.position.x < end.transform.position.x
                    && node.transform.position.x > begin.transform.position.x)
                    .OrderByDescending(node => node.transform.position.x)
                    .Reverse();

                // End's row over the same columns.
                var sixth_Right_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y == end.transform.position.y
                    && node.transform.position.x < end.transform.position.x
                    && node.transform.position.x > begin.transform.position.x)
                    .OrderByDescending(node => node.transform.position.x)
                    .Reverse();

                first.Clear();
                second.Clear();
                first.AddRange(sixth_Left_Query);
                second.AddRange(sixth_Right_Query);

                // Bounded by first.Count while reading second[i].
                for (int i = 0; i < first.Count; i++)
                {
                    // A blocked corner on begin's row also cuts off every column further right.
                    if (first[i].state == NodeState.Captured)
                    {
                        break;
                    }

                    // End's row right of column i, up to end, must be free. When it or a corner is
                    // blocked, the next column to the right is tried, since that stretch shrinks.
                    var sixth_Horzontal = sixth_Right_Query.Where(node => node.transform.position.x > first[i].transform.position.x);
                    if (sixth_Horzontal.Any(node => node.state == NodeState.Captured)
                        || first[i].state == NodeState.Captured
                        || second[i].state == NodeState.Captured)
                    {
                        continue;
                    }

                    // Vertical run in column i, strictly between the two rows.
                    var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                    node.transform.position.y > begin.transform.position.y
                    && node.transform.position.y < end.transform.position.y
                    && node.transform.position.x == first[i].transform.position.x);

                    if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                    {
                        if (displayPath)
                        {
                            firstLine.Clear();
                            secondLine.Clear();
                            // The vertical piece is the begin-side corner plus the middle. The two
                            // horizontal pieces are drawn in separate calls with opposite offsets.
                            secondLine.Add(first[i]);
                            secondLine.AddRange(second_Middle_Query);
                            firstLine.AddRange(sixth_Left_Query.Where(node => node.transform.position.x < first[i].transform.position.x));
                            MapData<Map>.instance.HorizontalDraw(firstLine, 0.5f);
                            firstLine.Clear();
                            firstLine.AddRange(sixth_Right_Query.Where(node => node.transform.position.x > first[i].transform.position.x));
                            MapData<Map>.instance.HorizontalDraw(firstLine, -0.5f);
                            MapData<Map>.instance.VerticalDraw(secondLine, 0.5f);

                            // The route leaves begin to the right and enters end from the left.
                            MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.x + 0.5f, Vector.X), Vector3.zero);
                            MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.x - 0.5f, Vector.X), Vector3.zero);
                        }
                        return true;
                    }
                }
                #endregion

                // No UAngle shape is clear; control leaves the switch and the method returns
                // false.
                break;
            #endregion

            #region 하각도
            // End is down and to the right of begin. The stages mirror the UAngle case with up and
            // down swapped.
            case SearchType.DAngle:
                #region Search Event Delegate
                // Down begin's column to end's row, then right: (begin's column, end.y <= y <
                // begin.y) OR (end's row, begin.x <= x < end.x). Example: begin (0,2), end (3,0)
                // selects (0,1), (0,0), (1,0), (2,0), with corner (0,0).
                var query_Upper_Linear1 = MapData<Map>.instance.nodeList.Where(node =>
                    node.transform.position.x == begin.transform.position.x
                    && (node.transform.position.y >= end.transform.position.y
                    && node.transform.position.y < begin.transform.position.y)
                   || (node.transform.position.x >= begin.transform.position.x
                   && node.transform.position.x < end.transform.position.x)
                   && node.transform.position.y == end.transform.position.y
                );

                // Right along begin's row to end's column, then down: (begin's row, begin.x < x <=
                // end.x) OR (end's column, end.y < y < begin.y). Here the corner comes from the
                // row half.
                var query_Heig_Liner1 = MapData<Map>.instance.nodeList.Where(node =>
                    (node.transform.position.x <= end.transform.position.x
                    && node.transform.position.x > begin.transform.position.x)
                && node.transform.position.y == begin.transform.position.y
                   || node.transform.position.x == end.transform.position.x
                   && node.transform.position.y < begin.transform.position.y
                   && node.transform.position.y > end.transform.position.y
                );
                #endregion



                // A single Captured node blocks the L; an empty selection counts as clear.
                if (!query_Upper_Linear1.Any(node => node.state == NodeState.Captured))
                {
                    if (displayPath)
                    {
                        // Splits the row and column parts back out; the corner passes both
                        // filters.
                        var vertical = query_Upper_Linear1.Where(node => node.transform.position.x == begin.transform.position.x
                    && node.transform.position.y >= end.transform.position.y
                    && node.transform.position.y < begin.transform.position.y
                   );

                        var hor = query_Upper_Linear1.Where(node => node.transform.position.x >= begin.transform.position.x
                    && node.transform.position.x < end.transform.position.x
                    && node.transform.position.y == end.transform.position.y
                   );

                        MapData<Map>.instance.HorizontalDraw(hor, .5f);
                        MapData<Map>.instance.VerticalDraw(vertical, .5f);
                    }
                    return true;
                }
                // Tried only after the down-then-right L is blocked.
                if (!query_Heig_Liner1.Any(node => node.state == NodeState.Captured))
                {
                    if (displayPath)
                    {
                        var hor = query_Heig_Liner1.Where(node => node.transform.position.x <= end.transform.position.x
                    && node.transform.position.x > begin.transform.position.x
                    && node.transform.position.y == begin.transform.position.y
                   );

                        // The vertical filter allows y == begin.y, so it also picks up the corner
                        // (end.x, begin.y) from the row half, and both draw calls get it.
                        var vertical = query_Heig_Liner1.Where(node => node.transform.position.x == end.transform.position.x
                    && node.transform.position.y <= begin.transform.position.y
                    && node.transform.position.y > end.transform.position.y);

                        MapData<Map>.instance.HorizontalDraw(hor, -0.5f);
                        MapData<Map>.instance.VerticalDraw(vertical, -0.5f);
                    }
                    return true;
                }

                #region 하각도

                // Begin's column above begin, nearest first.
                var first_DAngle_Top_Query = MapData<Map>.instance.nodeList
                  .Where(node => node.transform.position.x == begin.transform.position.x
                  && node.transform.position.y > begin.transform.position.y)
                  .OrderByDescending(node => node.transform.position.y)
                  .Reverse();

                // End's column above end, nearest first.
                var first_DAngle_Bottom_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.x == end.transform.position.x
                    && node.transform.position.y > end.transform.position.y)
                    .OrderByDescending(node => node.transform.position.y)
                    .Reverse();

                // This U goes up from begin and back down end's column. That column must be free
                // from just above end up to begin's row.
                var first_DAngle_WhereVertical = first_DAngle_Bottom_Query.Where(node => node.transform.position.y <= begin.transform.position.y);
                if (!first_DAngle_WhereVertical.Any(node => node.state == NodeState.Captured))
                {
                    first.Clear();
                    second.Clear();
                    first.AddRange(first_DAngle_Top_Query);
                    // Turn rows start above begin. second is trimmed to y > begin.y so that both
                    // lists start on the row just above begin.
                    second.AddRange(first_DAngle_Bottom_Query.Where(node => node.transform.position.y > begin.transform.position.y));

                    // Bounded by second.Count while reading first[i].
                    for (int i = 0; i < second.Count; i++)
                    {
                        if (first[i].state == NodeState.Captured
                            || second[i].state == NodeState.Captured)
                        {
                            // A block in either column at row i also blocks every higher row.
                            break;
                        }
                        else
                        {
                            // Horizontal run on turn row i between the two columns.
                            var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                            node.transform.position.x > first[i].transform.position.x
                            && node.transform.position.x < second[i].transform.position.x
                            && node.transform.position.y == first[i].transform.position.y
                            );

                            if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                            {
                                if (displayPath)
                                {
                                    firstLine.Clear();
                                    secondLine.Clear();
                                    // Both vertical pieces lie below the turn row. End's piece
                                    // includes the stretch already checked by
                                    // first_DAngle_WhereVertical.
                                    secondLine.AddRange(first_DAngle_Top_Query.Where(node => node.transform.position.y < first[i].transform.position.y));
                                    secondLine.AddRange(first_DAngle_Bottom_Query.Where(node => node.transform.position.y < second[i].transform.position.y));
                                    firstLine.AddRange(second_Middle_Query);
                                    firstLine.Add(second[i]);

                                    MapData<Map>.instance.VerticalDraw(secondLine, 0.5f);
                                    MapData<Map>.instance.HorizontalDraw(firstLine, -0.5f);

                                    // Both ends are met from above.
                                    MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.y + 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                                    MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.y + 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                                }
                                return true;
                            }
                        }
                    }
                }

                // Begin's column below begin, nearest first.
                var second_DAngle_Top_Query = MapData<Map>.instance.nodeList
                  .Where(node => node.transform.position.x == begin.transform.position.x
                  && node.transform.position.y < begin.transform.position.y)
                  .OrderByDescending(node => node.transform.position.y);


                // End's column below end, nearest first.
                var second_DAngle_Bottom_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.x == end.transform.position.x
                    && node.transform.position.y < end.transform.position.y)
                    .OrderByDescending(node => node.transform.position.y);

                // This U runs down begin's column past end's row, so begin's column from just
                // below begin down to end's row must be free.
                var second_DAngle_WhereVertical = second_DAngle_Top_Query.Where(node => node.transform.position.y >= end.transform.position.y);
                if (!second_DAngle_WhereVertical.Any(node => node.state == NodeState.Captured))
                {
                    first.Clear();
                    second.Clear();
                    // Turn rows are below end. first is trimmed to y < end.y so that it lines up
                    // with second.
                    first.AddRange(second_DAngle_Top_Query.Where(node => node.transform.position.y < end.transform.position.y));
                    second.AddRange(second_DAngle_Bottom_Query);

                    // Bounded by first.Count while reading second[i].
                    for (int i = 0; i < first.Count; i++)
                    {
                        if (first[i].state == NodeState.Captured
                            || second[i].state == NodeState.Captured)
                        {
                            break;
                        }
                        else
                        {
                            // Horizontal run on turn row i.
                            var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                            node.transform.position.y == first[i].transform.position.y
                            && node.transform.position.x > first[i].transform.position.x
                            && node.transform.position.x < second[i].transform.position.x);

                            if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                            {
                                if (displayPath)
                                {
                                    firstLine.Clear();
                                    secondLine.Clear();
                                    // The horizontal piece is the middle plus the end-side corner;
                                    // the vertical pieces lie above the turn row on both columns.
                                    firstLine.AddRange(second_Middle_Query);
                                    firstLine.Add(second[i]);
                                    secondLine.AddRange(second_DAngle_Top_Query.Where(node => node.transform.position.y > first[i].transform.position.y));
                                    secondLine.AddRange(second_DAngle_Bottom_Query.Where(node => node.transform.position.y > second[i].transform.position.y));
                                    MapData<Map>.instance.VerticalDraw(secondLine, -0.5f);
                                    MapData<Map>.instance.HorizontalDraw(firstLine, -0.5f);

                                    // Both ends are met from below.
                                    MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.y - 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                                    MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.y - 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                                }
                                return true;
                            }
                            continue;
                        }
                    }
                }

                #endregion




                #region 상각도....
                // Begin's row left of begin, nearest first.
                var third_DAngle_Left_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y == begin.transform.position.y
                    && node.transform.position.x < begin.transform.position.x)
                    .OrderByDescending(node => node.transform.position.x);

                // End's row left of end, nearest first.
                var third_DAngle_Right_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y == end.transform.position.y
                    && node.transform.position.x < end.transform.position.x)
                    .OrderByDescending(node => node.transform.position.x);

                // Left from begin, down a column, then right along end's row: end's row from
                // begin's column to end must be free first.
                var third_DAngle_Horzontal = third_DAngle_Right_Query.Where(node => node.transform.position.x >= begin.transform.position.x);
                if (!third_DAngle_Horzontal.Any(node => node.state == NodeState.Captured))
                {
                    first.Clear();
                    second.Clear();
                    // second is trimmed to x < begin.x so that column i lines up in both lists.
                    first.AddRange(third_DAngle_Left_Query);
                    second.AddRange(third_DAngle_Right_Query.Where(node => node.transform.position.x < begin.transform.position.x));

                    // Bounded by first.Count while reading second[i].
                    for (int i = 0; i < first.Count; i++)
                    {
                        if (first[i].state == NodeState.Captured
                            || second[i].state == NodeState.Captured)
                        {
                            // A blocked corner stops the scan, because columns further left would
                            // pass through it.
                            break;
                        }
                        else
                        {
                            // Vertical run in column i. Begin is the upper end here, so the range
                            // is end.y < y < begin.y.
                            var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                            node.transform.position.x == first[i].transform.position.x
                            && node.transform.position.y < begin.transform.position.y
                            && node.transform.position.y > end.transform.position.y);

                            if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                            {
                                if (displayPath)
                                {
                                    firstLine.Clear();
                                    secondLine.Clear();
                                    // The horizontal pieces run from each corner back to its end;
                                    // the vertical piece is the middle plus the end-side corner.
                                    secondLine.AddRange(third_DAngle_Left_Query.Where(node => node.transform.position.x > first[i].transform.position.x));
                                    secondLine.AddRange(third_DAngle_Right_Query.Where(node => node.transform.position.x > second[i].transform.position.x));
                                    firstLine.AddRange(second_Middle_Query);
                                    firstLine.Add(second[i]);

                                    MapData<Map>.instance.HorizontalDraw(secondLine, -0.5f);
                                    MapData<Map>.instance.VerticalDraw(firstLine, 0.5f);

                                    // Both ends are met from the left.
                                    MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.x - 0.5f, Vector.X), Vector3.zero);
                                    MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.x - 0.5f, Vector.X), Vector3.zero);
                                }
                                return true;
                            }
                        }
                    }
                }

                // Begin's row right of begin, nearest first.
                var fourth_DAngle_Left_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y == begin.transform.position.y
                    && node.transform.position.x > begin.transform.position.x)
                    .OrderByDescending(node => node.transform.position.x)
                    .Reverse();

                // End's row right of end, nearest first.
                var fourth_DAngle_Right_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y == end.transform.position.y
                    && node.transform.position.x > end.transform.position.x)
                    .OrderByDescending(node => node.transform.position.x)
                    .Reverse();

                // Right along begin's row past end's column, down, then back left: begin's row up
                // to end's column must be free.
                var fourth_DAngle_Horzontal = fourth_DAngle_Left_Query.Where(node => node.transform.position.x <= end.transform.position.x);
                if (!fourth_DAngle_Horzontal.Any(node => node.state == NodeState.Captured))
                {
                    first.Clear();
                    second.Clear();
                    // first is trimmed to x > end.x to line up with second.
                    first.AddRange(fourth_DAngle_Left_Query.Where(node => node.transform.position.x > end.transform.position.x));
                    second.AddRange(fourth_DAngle_Right_Query);

                    // Bounded by first.Count while reading second[i].
                    for (int i = 0; i < first.Count; i++)
                    {
                        if (first[i].state == NodeState.Captured
                            || second[i].state == NodeState.Captured)
                        {
                            break;
                        }
                        else
                        {
                            // Vertical run in column i between end.y and begin.y.
                            var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                            node.transform.position.x == first[i].transform.position.x
                            && node.transform.position.y < begin.transform.position.y
                            && node.transform.position.y > end.transform.position.y);

                            if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                            {
                                if (displayPath)
                                {
                                    firstLine.Clear();
                                    secondLine.Clear();
                                    // The horizontal pieces are the row segments left of each
                                    // corner; the vertical piece is the middle plus the end-side
                                    // corner.
                                    firstLine.AddRange(fourth_DAngle_Left_Query.Where(node => node.transform.position.x < first[i].transform.position.x));
                                    firstLine.AddRange(fourth_DAngle_Right_Query.Where(node => node.transform.position.x < second[i].transform.position.x));
                                    secondLine.AddRange(second_Middle_Query);
                                    secondLine.Add(second[i]);

                                    MapData<Map>.instance.HorizontalDraw(firstLine, 0.5f);
                                    MapData<Map>.instance.VerticalDraw(secondLine, 0.5f);

                                    // Both ends are met from the right.
                                    MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.x + 0.5f, Vector.X), Vector3.zero);
                                    MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.x + 0.5f, Vector.X), Vector3.zero);
                                }
                                return true;
                            }
                        }
                    }
                }

                // Begin's column strictly between the rows, nearest to begin first (descending y,
                // since the route goes down).
                var fifth_DAngle_Left_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y < begin.transform.position.y
                    && node.transform.position.y > end.transform.position.y
                    && node.transform.position.x == begin.transform.position.x)
                    .OrderByDescending(node => node.transform.position.y);

                // End's column over the same rows, in the same order.
                var fifth_DAngle_Right_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y < begin.transform.position.y
                    && node.transform.position.y > end.transform.position.y
                    && node.transform.position.x == end.transform.position.x)
                    .OrderByDescending(node => node.transform.position.y);

                first.Clear();
                second.Clear();
                first.AddRange(fifth_DAngle_Left_Query);
                second.AddRange(fifth_DAngle_Right_Query);

                // Bounded by first.Count while reading second[i].
                for (int i = 0; i < first.Count; i++)
                {
                    // A block in begin's column at row i cuts off every lower row.
                    if (first[i].state == NodeState.Captured)
                    {
                        break;
                    }

                    // End's column below row i, down to end, must be free. A block there or at
                    // either corner moves on to the next lower row, where that stretch is shorter.
                    var fifth_DAngle_Vertical = fifth_DAngle_Right_Query.Where(node => node.transform.position.y < first[i].transform.position.y);
                    if (fifth_DAngle_Vertical.Any(node => node.state == NodeState.Captured)
                        || first[i].state == NodeState.Captured
                        || second[i].state == NodeState.Captured)
                    {
                        continue;
                    }

                    // Horizontal run on row i between the two columns.
                    var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                    node.transform.position.x > begin.transform.position.x
                    && node.transform.position.x < end.transform.position.x
                    && node.transform.position.y == first[i].transform.position.y);

                    if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                    {
                        if (displayPath)
                        {
                            // The horizontal piece includes the begin-side corner. The vertical
                            // pieces are begin's column above row i and end's column below it.
                            firstLine.Clear();
                            firstLine.Add(first[i]);
                            firstLine.AddRange(second_Middle_Query);
                            secondLine.Clear();
                            secondLine.AddRange(fifth_DAngle_Left_Query.Where(node => node.transform.position.y > first[i].transform.position.y));
                            MapData<Map>.instance.VerticalDraw(secondLine, -0.5f);
                            secondLine.Clear();
                            secondLine.AddRange(fifth_DAngle_Right_Query.Where(node => node.transform.position.y < first[i].transform.position.y));
                            MapData<Map>.instance.VerticalDraw(secondLine, 0.5f);
                            MapData<Map>.instance.HorizontalDraw(firstLine, 0.5f);

                            // The route leaves begin downward (-0.5) and enters end from above
                            // (+0.5).
                            MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.y - 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                            MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.y + 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                        }
                        return true;
                    }
                }


                // Begin's row strictly between the columns, left to right.
                var sixth_DAngle_Left_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y == begin.transform.position.y
                    && node.transform.position.x < end.transform.position.x
                    && node.transform.position.x > begin.transform.position.x)
                    .OrderByDescending(node => node.transform.position.x)
                    .Reverse();

                // End's row over the same columns.
                var sixth_DAngle_Right_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.y == end.transform.position.y
                    && node.transform.position.x < end.transform.position.x
                    && node.transform.position.x > begin.transform.position.x)
                    .OrderByDescending(node => node.transform.position.x)
                    .Reverse();

                first.Clear();
                second.Clear();
                first.AddRange(sixth_DAngle_Left_Query);
                second.AddRange(sixth_DAngle_Right_Query);

                // Bounded by first.Count while reading second[i].
                for (int i = 0; i < first.Count; i++)
                {
                    // A block on begin's row at column i cuts off every column further right.
                    if (first[i].state == NodeState.Captured)
                    {
                        break;
                    }

                    // End's row right of column i up to end must be free; otherwise the next
                    // column is tried.
                    var sixth_DAngle_Horzontal = sixth_DAngle_Right_Query.Where(node => node.transform.position.x > first[i].transform.position.x);
                    if (sixth_DAngle_Horzontal.Any(node => node.state == NodeState.Captured)
                        || first[i].state == NodeState.Captured
                        || second[i].state == NodeState.Captured)
                    {
                        continue;
                    }

                    // Vertical run in column i between end.y and begin.y.
                    var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                    node.transform.position.y > end.transform.position.y
                    && node.transform.position.y < begin.transform.position.y
                    && node.transform.position.x == first[i].transform.position.x);

                    if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                    {
                        if (displayPath)
                        {
                            // The vertical piece is the begin-side corner plus the middle; the two
                            // horizontal pieces are drawn separately with opposite offsets.
                            firstLine.Clear();
                            secondLine.Clear();
                            secondLine.Add(first[i]);
                            secondLine.AddRange(second_Middle_Query);
                            firstLine.AddRange(sixth_DAngle_Left_Query.Where(node => node.transform.position.x < first[i].transform.position.x));
                            MapData<Map>.instance.HorizontalDraw(firstLine, 0.5f);
                            firstLine.Clear();
                            firstLine.AddRange(sixth_DAngle_Right_Query.Where(node => node.transform.position.x > first[i].transform.position.x));
                            MapData<Map>.instance.HorizontalDraw(firstLine, -0.5f);
                            MapData<Map>.instance.VerticalDraw(secondLine, -0.5f);

                            // The route leaves begin to the right and enters end from the left.
                            MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.x + 0.5f, Vector.X), Vector3.zero);
                            MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.x - 0.5f, Vector.X), Vector3.zero);
                        }
                        return true;
                    }
                }
                #endregion

                // No DAngle shape is clear; the method returns false.
                break;
            #endregion

            #region 수평
            // Both ends lie on one row. Only a straight run or a U through a row above or below
            // can join them, so no one-turn shape is tried.
            case SearchType.HAngle:
                #region Search Event Delegate
                // Nodes strictly between the two ends on their shared row.
                var query_Upper_Linear2 = MapData<Map>.instance.nodeList.Where(node =>
                    node.transform.position.x > begin.transform.position.x
                    && node.transform.position.x < end.transform.position.x
                    && node.transform.position.y == begin.transform.position.y);
                #endregion

                // A clear straight run is drawn with offset 0, and each end is marked on the side
                // facing the other.
                if (!query_Upper_Linear2.Any(node => node.state == NodeState.Captured))
                {
                    if (displayPath)
                    {
                        MapData<Map>.instance.HorizontalDraw(query_Upper_Linear2, 0);
                        MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.x + 0.5f, Vector.X), Vector3.zero);
                        MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.x - 0.5f, Vector.X), Vector3.zero);
                    }
                    return true;
                }


                // Begin's column above begin, nearest first. ToList materialises the filter before
                // sorting, which does not change the order obtained.
                var first_HAngle_Top_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.x == begin.transform.position.x
                    && node.transform.position.y > begin.transform.position.y)
                    .ToList()
                  .OrderByDescending(node => node.transform.position.y)
                  .Reverse();

                // End's column above end, nearest first.
                var first_HAngle_Bottom_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.x == end.transform.position.x
                    && node.transform.position.y > end.transform.position.y)
                    .ToList()
                    .OrderByDescending(node => node.transform.position.y)
                    .Reverse();

                // Both ends share y, so the rows above them line up without trimming. Index i is
                // the i-th row above both ends when both columns have a node on every such row.
                first.Clear();
                second.Clear();
                first.AddRange(first_HAngle_Top_Query);
                second.AddRange(first_HAngle_Bottom_Query);



                // Bounded by first.Count while reading second[i].
                for (int i = 0; i < first.Count; i++)
                {
                    if (first[i].state == NodeState.Captured
                        || second[i].state == NodeState.Captured)
                    {
                        // A block in either column at row i also blocks every higher row.
                        break;
                    }
                    else
                    {
                        // Horizontal run of the U on row i, between the two columns.
                        var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                        node.transform.position.x > first[i].transform.position.x
                        && node.transform.position.x < second[i].transform.position.x
                        && node.transform.position.y == first[i].transform.position.y
                        );
                       

                        if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                        {
                            if (displayPath)
                            {


                                firstLine.Clear();
                                secondLine.Clear();

                                // The horizontal piece is the end-side corner plus the middle; the
                                // vertical pieces lie below the turn row on both columns.
                                firstLine.Add(second[i]);
                                firstLine.AddRange(second_Middle_Query);
                              
                                secondLine.AddRange(first_HAngle_Top_Query.Where(node => node.transform.position.y < first[i].transform.position.y));
                                secondLine.AddRange(first_HAngle_Bottom_Query.Where(node => node.transform.position.y < second[i].transform.position.y));

                                MapData<Map>.instance.HorizontalDraw(firstLine, -0.5f);
                                MapData<Map>.instance.VerticalDraw(secondLine, .5f);

                                // Both ends are met from above.
                                MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.y + 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                                MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.y + 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                            }
                            return true;

                        }
                    }
                }

                // Begin's column below begin, nearest first.
                var second_HAngle_Top_Query = MapData<Map>.instance.nodeList
                  .Where(node => node.transform.position.x == begin.transform.position.x
                  && node.transform.position.y < begin.transform.position.y)
                  .OrderByDescending(node => node.transform.position.y);

                // End's column below end, nearest first.
                var second_HAngle_Bottom_Query = MapData<Map>.instance.nodeList
                    .Where(node => node.transform.position.x == end.transform.position.x
                    && node.transform.position.y < end.transform.position.y)
                    .OrderByDescending(node => node.transform.position.y);

                first.Clear();
                second.Clear();
                first.AddRange(second_HAngle_Top_Query);
                second.AddRange(second_HAngle_Bottom_Query);



                // Bounded by first.Count while reading second[i].
                for (int i = 0; i < first.Count; i++)
                {
                    if (first[i].state == NodeState.Captured
                        || second[i].state == NodeState.Captured)
                    {
                        // Returns false directly instead of breaking. Nothing follows this loop in
                        // the case, so the outcome matches falling through.
                        return false;
                    }
                    else
                    {
                        // Horizontal run on turn row i below the ends.
                        var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                        node.transform.position.x > first[i].transform.position.x
                        && node.transform.position.x < second[i].transform.position.x
                        && node.transform.position.y == first[i].transform.position.y
                        );

                       

                        if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                        {
                            if (displayPath)
                            {
                                firstLine.Clear();
                                secondLine.Clear();

                                firstLine.Add(second[i]);
                                firstLine.AddRange(second_Middle_Query);
                                // The end-side filter compares against first[i].y. Both turn nodes
                                // share that y when the rows line up.
                                secondLine.AddRange(second_HAngle_Top_Query.Where(node => node.transform.position.y > first[i].transform.position.y));
                                secondLine.AddRange(second_HAngle_Bottom_Query.Where(node => node.transform.position.y > first[i].transform.position.y));

                                MapData<Map>.instance.HorizontalDraw(firstLine, -0.5f);
                                MapData<Map>.instance.VerticalDraw(secondLine, -0.5f);

                                // Both ends are met from below.
                                MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.y - 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                                MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.y - 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                            }
                            return true;

                        }
                    }
                }
                // Every HAngle shape failed.
                break;
                #endregion
        }

        // Reached whenever a case breaks out of the switch.
        return false;
    }


    /// <summary>
    /// Searches for a route between two ends in one column and expects begin below end, as BFSearch
    /// arranges. It tries the straight run, then a U that goes out to the right and back, then one
    /// that goes out to the left. It returns true at the first clear shape and draws only while
    /// displayPath is set.
    /// </summary>
    public bool TopSearch(Objective begin, Objective end)
    {

        // Scratch lists holding the candidate turn nodes on begin's row and end's row.
        List<Node> first = new List<Node>();
        List<Node> second = new List<Node>();

        // Begin's column strictly between the two ends. When begin and end share y this is empty,
        // and the method returns true at once.
        var Up_Query = MapData<Map>.instance.nodeList.Where(node => node.transform.position.x == begin.transform.position.x
        && node.transform.position.y > begin.transform.position.y
        && node.transform.position.y < end.transform.position.y);

        if (!Up_Query.Any(node => node.state == NodeState.Captured))
        {
            if (displayPath)
            {
                // The straight run is drawn with offset 0.
                MapData<Map>.instance.VerticalDraw(Up_Query, 0);
                // begin is marked above itself (+0.5 y) and end below itself (-0.5 y), the sides
                // that face each other.
                MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.y + 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
                MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.y - 0.5f, Vector.Y), Vector3.zero.SetIndex(90, Vector.Z));
            }
            return true;
        }

        // Begin's row right of begin, nearest first (ascending x).
        var firstLine = MapData<Map>.instance.nodeList
            .Where(node => node.transform.position.y == begin.transform.position.y
             && node.transform.position.x > begin.transform.position.x)
             .OrderByDescending(node => node.transform.position.x)
             .Reverse();

        // End's row right of end, nearest first. Both ends share x, so column i lines up in both
        // lists when both rows have a node in every column.
        var secondLine = MapData<Map>.instance.nodeList
           .Where(node => node.transform.position.y == end.transform.position.y
            && node.transform.position.x > end.transform.position.x)
            .OrderByDescending(node => node.transform.position.x)
            .Reverse();

        first.Clear();
        second.Clear();
        first.AddRange(firstLine);
        second.AddRange(secondLine);
        // Set when a U is found, so control can leave the loop with break and then return true.
        bool trigger = false;

        // Bounded by first.Count while reading second[i].
        for (int i = 0; i < first.Count; i++)
        {
            if (first[i].state == NodeState.Captured
                || second[i].state == NodeState.Captured)
            {
                // A blocked corner also cuts off every column further right.
                break;
            }
            else
            {
                // Vertical run in column i, strictly between the two rows. Example: begin (1,0),
                // end (1,3) with (1,2) Captured. The straight run fails; at i = 0 the corners are
                // (2,0) and (2,3), and the middle is (2,1),(2,2).
                var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                node.transform.position.y > first[i].transform.position.y
                && node.transform.position.y < second[i].transform.position.y
                && node.transform.position.x == first[i].transform.position.x);

                // A clear middle gives the route begin, right, up, then left into end.
                if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                {
                    if (displayPath)
                    {
                        // Fresh lists for drawing. The vertical piece is the upper corner plus the
                        // middle.
                        var first_ = new List<Node>();
                        var second_ = new List<Node>();

                        first_.Add(second[i]);
                        first_.AddRange(second_Middle_Query);
                        // The horizontal pieces are each row left of its corner. firstLine and
                        // secondLine here are the sorted queries, not lists.
                        second_.AddRange(firstLine.Where(node => node.transform.position.x < first[i].transform.position.x));
                        second_.AddRange(secondLine.Where(node => node.transform.position.x < second[i].transform.position.x));

                        MapData<Map>.instance.HorizontalDraw(second_, .5f);
                        MapData<Map>.instance.VerticalDraw(first_, -0.5f);

                        // Both ends are met from the right.
                        MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.x + 0.5f, Vector.X), Vector3.zero);
                        MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.x + 0.5f, Vector.X), Vector3.zero);
                    }
                    trigger = true;
                    break;
                }
            }
        }
        // Skips the left-side search once a right-side U is found.
        if (trigger)
            return true;
        #region 반대편 방향
        // The same U search on the other side: both rows are taken left of the column, nearest
        // first by descending x.
        firstLine = MapData<Map>.instance.nodeList
            .Where(node => node.transform.position.y == begin.transform.position.y
             && node.transform.position.x < begin.transform.position.x)
             .OrderByDescending(node => node.transform.position.x);

        // End's row left of end, nearest first.
        secondLine = MapData<Map>.instance.nodeList
           .Where(node => node.transform.position.y == end.transform.position.y
            && node.transform.position.x < end.transform.position.x)
            .OrderByDescending(node => node.transform.position.x);

        first.Clear();
        second.Clear();
        first.AddRange(firstLine);
        second.AddRange(secondLine);
        // Bounded by first.Count while reading second[i].
        for (int i = 0; i < first.Count; i++)
        {
            if (first[i].state == NodeState.Captured
                || second[i].state == NodeState.Captured)
            {
                // A blocked corner cuts off every column further left.
                break;
            }
            else
            {
                // Vertical run in column i between the two rows.
                var second_Middle_Query = MapData<Map>.instance.nodeList.Where(node =>
                node.transform.position.y > first[i].transform.position.y
                && node.transform.position.y < second[i].transform.position.y
                && node.transform.position.x == first[i].transform.position.x);

                if (!second_Middle_Query.Any(node => node.state == NodeState.Captured))
                {
                    if (displayPath)
                    {
                        var first_ = new List<Node>();
                        var second_ = new List<Node>();

                        first_.Add(second[i]);
                        first_.AddRange(second_Middle_Query);
                        // The horizontal pieces are each row right of its corner, back toward the
                        // ends.
                        second_.AddRange(firstLine.Where(node => node.transform.position.x > first[i].transform.position.x));
                        second_.AddRange(secondLine.Where(node => node.transform.position.x > second[i].transform.position.x));

                        MapData<Map>.instance.HorizontalDraw(second_, -.5f);
                        MapData<Map>.instance.VerticalDraw(first_, -0.5f);

                        // Both ends are met from the left.
                        MapData<Map>.instance.ObjectiveDraw(begin.transform.position.SetIndex(begin.transform.position.x - 0.5f, Vector.X), Vector3.zero);
                        MapData<Map>.instance.ObjectiveDraw(end.transform.position.SetIndex(end.transform.position.x - 0.5f, Vector.X), Vector3.zero);
                    }
                    trigger = true;
                    break;
                }
            }
        }
        // Returns as soon as the left-side U is found.
        if (trigger)
            return true;

        #endregion
        // The straight run and both U-shapes are blocked.
        return false;
    }
}
