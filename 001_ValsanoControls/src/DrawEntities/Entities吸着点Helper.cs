/*
 * Collects snap candidates as whole points and as separate X and Y values. Given a source point
 * and a distance, it returns the snapped position and an Entities吸着Result saying which parts were
 * snapped. A whole-point match is tried first, and the X and Y lists are searched on their own
 * only when no point is close enough. Drawing of snap feedback is passed on to the editor set
 * through SetSnapDrawTarget. A second class gives an overridable hook that maps coordinates during
 * move operations and returns them unchanged by default.
 */
using App.CellNavigation;
using Valsano.Controls.DrawEntities;
using Valsano.Drawing;
using Valsano.Drawing.DrawElement;
using Valsano.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valsano.Controls.DrawEntities
{
    public class Entities吸着点Helper
    {
        /// <summary>
        /// X candidates for one-axis snapping, kept sorted and free of near-duplicates by
        /// AddPositionX. None of the point-adding methods write to this list or to yPositions.
        /// </summary>
        private readonly List<double> xPositions = new List<double>();
        private readonly List<double> yPositions = new List<double>();
        /// <summary>
        /// Whole-point candidates, searched before the per-axis lists.
        /// </summary>
        private readonly List<PointD> points = new List<PointD>();

        public void ClearPoints()
        {
            this.xPositions.Clear();
            this.yPositions.Clear();
            this.points.Clear();
        }

        /// <summary>
        /// Receives the snap feedback drawing. It stays null until SetSnapDrawTarget is called, and
        /// while it is null the drawing methods do nothing.
        /// </summary>
        private DrawEntitiesEditor snapDrawTarget;

        internal Entities吸着点Helper()
        {
        }

        #region 吸着处理
        /// <summary>
        /// Only the four corners are added, as points. The rectangle's edges do not reach the X or
        /// Y lists.
        /// </summary>
        public void AddPosition(RectangleD rect)
        {
            this.AddPosition(rect.TopLeft);
            this.AddPosition(rect.TopRight);
            this.AddPosition(rect.BottomLeft);
            this.AddPosition(rect.BottomRight);
        }
        
        public void AddPositionX(double x)
        {
            // Values whose difference passes MathEx.IsZero count as already present. The list is
            // re-sorted even when nothing was added.
            var pos = this.FindPosition(x, xPositions);
            if (pos < 0)
                this.xPositions.Add(x);
            this.xPositions.Sort();
        }

        public void AddPositionY(double y)
        {
            var pos = this.FindPosition(y, yPositions);
            if (pos < 0)
                this.yPositions.Add(y);
            this.yPositions.Sort();
        }

        public void AddPosition(PointD pt)
        {
            var pos = this.FindPosition(pt, this.points);
            if (pos < 0)
            {
                this.points.Add(pt);
            }

        }
        public void AddPositionTipPoint(IEnumerable<IDrawElement> Datas)
        {
            PointD[] pts;
            foreach (var data in Datas)
            {
                // Elements whose GetTipPoint returns false, or gives a null array, add nothing.
                if (data.GetTipPoint(out pts) && pts != null)
                {
                    foreach (var pt in pts)
                    {
                        this.AddPosition(pt);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an index only when the first X match and the first Y match are at the same
        /// index. With points (0,0) and (5,5), the point (5,5) gives 1 and 1, so it is found. The
        /// point (5,0) gives 1 and 0, so it returns -1 and is added.
        /// </summary>
        private int FindPosition(PointD a, List<PointD> points)
        {
            var xs = new List<Double>(from q in points select q.X);
            var ys = new List<Double>(from q in points select q.Y);
            var p1 = this.FindPosition(a.X, xs);
            var p2 = this.FindPosition(a.Y, ys);
            if (p1 == p2) return p1;
            return -1;
        }
        private int FindPosition(double a, List<Double> data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                double n = data[i];
                if (MathEx.IsZero(n - a))
                    return i;
            }
            return -1;
        }

        #region search
        /// <summary>
        /// Distance is the larger of the X and Y gaps, not Euclidean. Because the test uses &lt;=,
        /// ties go to the later element. From (0,0), the points (3,1) and (1,3) both score 3, so
        /// (1,3) wins. An empty list returns false, with pt left as the input and distance 0.
        /// </summary>
        private bool FindNearPoint(List<PointD> data, PointD point, out PointD pt, out double distance)
        {
            distance = 0;
            bool first = true;
            pt = point;
            foreach (var x in data)
            {
                var dx = Math.Abs(point.X - x.X);
                var dy = Math.Abs(point.Y - x.Y);
                var d = Math.Max(dx, dy);
                if (first || d <= distance)
                {
                    pt = x;
                    distance = d;
                    first = false;
                }
            }
            return !first;
        }
        /// <summary>
        /// Same search on one axis, with ties going to the later value.
        /// </summary>
        private bool FindNearPoint(List<Double> data, double point, out double pt, out double distance)
        {
            distance = 0;
            bool first = true;
            pt = point;
            foreach (var d in data)
            {
                var dist = Math.Abs(point - d);
                if (first || dist <= distance)
                {
                    pt = d;
                    distance = dist;
                    first = false;
                }
            }
            return !first;
        }
        #endregion

        public Entities吸着Result FindNearPoint(PointD source, double dist
            , bool useX, bool useY, out PointD dst)
        {
            // The useX and useY flags only mask the result code. dst keeps whatever the inner
            // search wrote.
            var ret = this.FindNearPoint(source, dist, out dst);

            if (!useX)
            {
                // With X disabled, X becomes None and XandY becomes Y. A Point result passes
                // through unchanged.
                if (ret == Entities吸着Result.X)
                    ret = Entities吸着Result.None;
                else if (ret == Entities吸着Result.XandY)
                    ret = Entities吸着Result.Y;
            }
            if (!useY)
            {
                if (ret == Entities吸着Result.Y)
                    ret = Entities吸着Result.None;
                else if (ret == Entities吸着Result.XandY)
                    ret = Entities吸着Result.X;
            }
            return ret;
        }

        public Entities吸着Result FindNearPoint(PointD source, double dist, out PointD dst)
        {
            dst = PointD.Empty;
            // A whole-point match returns at once, and the X and Y lists are then not consulted.
            if (this.TryFindNearPoint(source, dist, ref dst))
            {
                return Entities吸着Result.Point;
            }

            var ret = Entities吸着Result.None;
            double x;
            if (this.FindNearXPoint(source.X, dist, out x))
            {
                ret = Entities吸着Result.X;
                // dst starts as PointD.Empty, so only the parts named by the returned result hold
                // snapped values.
                dst = new PointD(x, dst.Y);
            }
            double y;
            if (this.FindNearYPoint(source.Y, dist, out y))
            {
                ret = ret == Entities吸着Result.X ? Entities吸着Result.XandY : Entities吸着Result.Y;
                dst = new PointD(dst.X, y);
            }
            return ret;
        }

        private bool TryFindNearPoint(PointD a, double dist, ref PointD dst)
        {
            PointD d;
            double distance;
            bool ret = this.FindNearPoint(this.points, a, out d, out distance);
            // The comparison is strict, so a dist of 0 never snaps. The same holds on each axis.
            if (ret && distance < dist)
            {
                dst = d;
                return true;
            }
            return false;
        }

        public bool FindNearXPoint(double baseX, double dist, out double x)
        {
            double distance;
            bool ret = this.FindNearPoint(this.xPositions, baseX, out x, out distance);
            return ret && distance < dist;
        }

        public bool FindNearYPoint(double baseY, double dist, out double y)
        {
            double distance;
            bool ret = this.FindNearPoint(this.yPositions, baseY, out y, out distance);
            return ret && distance < dist;
        }
        #endregion



        internal void SetSnapDrawTarget(DrawEntitiesEditor aEntities)
        {
            this.snapDrawTarget = aEntities;
        }

        #region Entities描画処理
        /// <summary>
        /// All three drawing methods forward to the editor only when one has been set.
        /// </summary>
        public void Clear吸着描画データ()
        {
            if (this.snapDrawTarget != null)
                this.snapDrawTarget.Clear吸着描画データ();
        }

        public void Add吸着点描画データ(PointD point)
        {
            if (this.snapDrawTarget != null)
                this.snapDrawTarget.Add吸着点描画データ(point);
        }

        public void Add吸着線描画データ(LineD line)
        {
            if (this.snapDrawTarget != null)
                this.snapDrawTarget.Add吸着線描画データ(line);
        }
        #endregion
    }

    /// <summary>
    /// 、移動時の座標を計算するサービス。
    /// 移動の種類によってはオーバーライドして使用する。
    /// </summary>
    public class 移動操作座標計算
    {
        /// <summary>
        /// The default returns the point unchanged. Subclasses change this per kind of move.
        /// </summary>
        public virtual PointD Get移動操作座標(PointD pt, IDrawElement[] items)
        {
            return pt;
        }
        public virtual RectangleD Get移動操作座標(RectangleD rect, IDrawElement[] items)
        {
            // Only TopLeft and BottomRight go through the point overload. An override of that
            // overload therefore also shapes the rectangle, which is rebuilt from the two mapped
            // corners.
            var ptStart = this.Get移動操作座標(rect.TopLeft, items);
            var ptEnd = this.Get移動操作座標(rect.BottomRight, items);
            return new RectangleD(ptStart, ptEnd);
        }
    }

}
