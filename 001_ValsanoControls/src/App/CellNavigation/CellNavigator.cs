/*
 * Keyboard-style navigation over a grid of drawn cells: LoadCells caches every element whose Tag
 * carries cell info, SelectElement sets the current cell, and MoveSelection finds the nearest
 * cached cell in a direction from the current cell's top-left corner. GetElementsBetween returns a
 * range of cells, ordered by cell Index when both ends have one and otherwise by rectangle overlap
 * in cache order. Selection state lives in currentElement and currentLocation, so LoadCells and
 * SelectElement must run before a move can return anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using Valsano.Controls.DrawEntities;
using Valsano.Drawing.DrawElement;
using Valsano.Drawing;

namespace App.CellNavigation
{
    internal class CellNavigator
    {
        /// <summary>
        /// Shared sentinel for a missing index and for either coordinate of a missing location.
        /// </summary>
        private const int InvalidValue = -1;

        /// <summary>
        /// Excluded by reference from every directional search, so a move never lands back on the
        /// cell it started from.
        /// </summary>
        private IDrawElement currentElement;

        /// <summary>
        /// 保存查询数据缓存
        /// </summary>
        private List<KeyValuePair<IEntityCellInfo, IDrawElement>> cells = new List<KeyValuePair<IEntityCellInfo, IDrawElement>>();

        /// <summary>
        /// 当前单元格位置
        /// </summary>
        private Point currentLocation = new Point(-1, -1);

        /// <summary>
        /// 构造函数
        /// </summary>
        public CellNavigator()
        {

        }

        /// <summary>
        /// 重新加载单元格数据
        /// </summary>
        /// <param name="control"></param>
        internal void LoadCells(DrawDatasControl control)
        {
            // Cleared first so a reload replaces the cache rather than adding duplicates.
            cells.Clear();

            // Elements without an IEntityCellInfo Tag are dropped and can never be reached by
            // navigation or range selection.
            var elements = DrawDatasUtils.ListUpAllElement(control).Where(q => q.Tag is IEntityCellInfo);
            foreach (var item in elements)
            {
                cells.Add(new KeyValuePair<IEntityCellInfo, IDrawElement>(item.Tag as IEntityCellInfo, item));
            }
        }

        internal void SelectElement(IDrawElement element)
        {
            // A null element or the already current one leaves the state unchanged.
            if (element != null && currentElement != element)
            {
                // The location is overwritten before the check, so an element without cell info
                // sets it to (-1,-1) while currentElement keeps its old value, and moves then
                // return null until a valid cell is selected.
                currentLocation = GetLocation(element);

                if (HasPosition())
                {
                    currentElement = element;
                }
            }
        }

        internal IDrawElement MoveSelection(EntitiesMoveType moveType)
        {
            // No current position means there is no origin to search from.
            if (!HasPosition())
                return null;

            int x, y;
            var next = FindNextElement(moveType, out x, out y);
            // When nothing lies in that direction the selection stays put and the current element
            // is returned again, so a move at the grid edge is a no-op.
            if (next != null)
            {
                currentElement = next;
                currentLocation = new Point(x, y);
            }

            return currentElement;
        }

        /// <summary>
        /// Returns the cached element adjacent to currentLocation in the given direction and
        /// reports its top-left corner through x and y, or null with (-1,-1).
        /// </summary>
        private IDrawElement FindNextElement(EntitiesMoveType moveType, out int x, out int y)
        {
            KeyValuePair<IEntityCellInfo, IDrawElement> found;
            KeyValuePair<IEntityCellInfo, IDrawElement>[] candidates;

            switch (moveType)
            {
                case EntitiesMoveType.Up:
                    found = cells.Where(q =>
                    {
                        // Candidates span the current column and end above the current row; e.g.
                        // from (10,20) a cell at X=8, Y=5, size 4x10 has Right-1=11 and
                        // Bottom-1=14, so it qualifies, and the largest Bottom picks the closest
                        // one above.
                        return q.Key.Rect.Left <= currentLocation.X && q.Key.Rect.Right - 1 >= currentLocation.X && q.Key.Rect.Bottom - 1 < currentLocation.Y && object.ReferenceEquals(currentElement, q.Value) == false;
                    }).OrderByDescending(q =>
                    {
                        return q.Key.Rect.Bottom;
                    }).FirstOrDefault();
                    break;
                case EntitiesMoveType.Down:
                    found = cells.Where(q =>
                    {
                        // Candidates span the current column and start below the current row; the
                        // smallest Top is the nearest one below.
                        return q.Key.Rect.Left <= currentLocation.X && q.Key.Rect.Right - 1 >= currentLocation.X && q.Key.Rect.Top > currentLocation.Y && object.ReferenceEquals(currentElement, q.Value) == false;
                    }).OrderBy(q =>
                    {
                        return q.Key.Rect.Top;
                    }).FirstOrDefault();
                    break;
                case EntitiesMoveType.Left:
                    // Mirror of Up on the other axis: cells covering the current row that end left
                    // of the current X, nearest by largest Right.
                    found = cells.Where(q =>
                    {
                        return q.Key.Rect.Top <= currentLocation.Y && q.Key.Rect.Bottom - 1 >= currentLocation.Y && q.Key.Rect.Right - 1 < currentLocation.X && object.ReferenceEquals(currentElement, q.Value) == false;
                    }).OrderByDescending(q =>
                    {
                        return q.Key.Rect.Right;
                    }).FirstOrDefault();

                    candidates = cells.Where(q =>
                    {
                        return q.Key.Rect.Top <= currentLocation.Y && q.Key.Rect.Bottom - 1 >= currentLocation.Y && q.Key.Rect.Right - 1 < currentLocation.X && object.ReferenceEquals(currentElement, q.Value) == false;
                    }).ToArray();

                    found = candidates.OrderByDescending(q =>
                    {
                        return q.Key.Rect.Right;
                    }).FirstOrDefault();
                    break;
                // Every other move type is treated as Right: cells covering the current row that
                // start after the current X, nearest by smallest Left.
                default:
                    found = cells.Where(q =>
                    {
                        return q.Key.Rect.Top <= currentLocation.Y && q.Key.Rect.Bottom - 1 >= currentLocation.Y && q.Key.Rect.Left > currentLocation.X && object.ReferenceEquals(currentElement, q.Value) == false;
                    }).OrderBy(q =>
                    {
                        return q.Key.Rect.Left;
                    }).FirstOrDefault();
                    break;
            }

            // With no match FirstOrDefault yields a default pair whose Value is null.
            if (null != found.Value)
            {
                // The new location is the found cell's top-left corner, which becomes the origin
                // of the next search.
                x = found.Key.Rect.X;
                y = found.Key.Rect.Y;
                return found.Value;
            }

            x = -1;
            y = -1;
            return null;
        }

        private Point GetLocation(IDrawElement element)
        {
            if (element != null && element.Tag is IEntityCellInfo)
                return (element.Tag as IEntityCellInfo).Rect.Location;
            return new Point(-1, -1);
        }

        private int GetIndex(IDrawElement element)
        {
            if (element != null && element.Tag is IEntityCellInfo)
                return (element.Tag as IEntityCellInfo).Index;
            return -1;
        }

        private Rectangle GetRect(IDrawElement element)
        {
            if (element != null && element.Tag is IEntityCellInfo)
                return (element.Tag as IEntityCellInfo).Rect;
            return Rectangle.Empty;
        }

        private bool HasIndex(IDrawElement element)
        {
            return GetIndex(element) != InvalidValue;
        }

        private bool HasPosition()
        {
            return IsValidPoint(currentLocation);
        }

        private bool HasValidPosition(IDrawElement element)
        {
            return IsValidPoint(GetLocation(element));
        }

        /// <summary>
        /// Any point with -1 in either coordinate counts as no position.
        /// </summary>
        private bool IsValidPoint(Point point)
        {
            return point.X != InvalidValue && point.Y != InvalidValue;
        }

        internal bool IsValidMove
        {
            get { return HasPosition(); }
        }

        internal IDrawElement[] GetElementsBetween(IDrawElement first, IDrawElement second)
        {
            // Index ordering is preferred; rectangle overlap is used only when either end lacks an
            // index but both have locations.
            if (HasIndex(first) && HasIndex(second))
            {
                return GetElementsByIndex(first, second);
            }
            else if (HasValidPosition(first) && HasValidPosition(second))
            {
                return GetElementsByRect(first, second);
            }

            // An empty array rather than null when neither approach applies.
            return new IDrawElement[] { };
        }

        private IDrawElement[] GetElementsByIndex(IDrawElement first, IDrawElement second)
        {
            int firstIndex = GetIndex(first);
            int secondIndex = GetIndex(second);

            int max = Math.Max(firstIndex, secondIndex);
            int min = Math.Min(firstIndex, secondIndex);

            var range = cells.Where(q =>
            {
                return q.Key.Index >= min && q.Key.Index <= max;
            });

            // The order follows the selection direction; e.g. first index 7 and second 3 give the
            // cells with indexes 7, 6, 5, 4, 3.
            if (firstIndex < secondIndex)
            {
                return range.OrderBy(q => { return q.Key.Index; }).Select(q => q.Value).ToArray();
            }
            else
            {
                return range.OrderByDescending(q => { return q.Key.Index; }).Select(q => q.Value).ToArray();
            }
        }

        private IDrawElement[] GetElementsByRect(IDrawElement start, IDrawElement end)
        {
            Rectangle startRect = GetRect(start);
            Rectangle endRect = GetRect(end);
            // Any cached cell that touches the bounding box of both ends is included, even if it
            // only partly overlaps it.
            Rectangle union = Rectangle.Union(startRect, endRect);

            var range = cells.Where(q =>
            {
                return q.Key.Rect.IntersectsWith(union);
            });

            int startIndex = cells.IndexOf(cells.FirstOrDefault(q => { return q.Value == start; }));
            int endIndex = cells.IndexOf(cells.FirstOrDefault(q => { return q.Value == end; }));
            // Results keep cache order when start was loaded before end.
            if (startIndex < endIndex)
            {
                return range.Select(q => q.Value).ToArray();
            }

            // Otherwise the same cells come back in reverse cache order, so the list still runs
            // from start toward end.
            return range.Reverse().Select(q => q.Value).ToArray();
        }
    }
}
