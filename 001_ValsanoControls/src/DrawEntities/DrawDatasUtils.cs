/*
 * Provides hit-testing, rectangle selection, element listing and group lookups over the element
 * trees held by a DrawDatasControl or a single DrawDatas. Each DrawDatas exposes a MainRoot whose
 * Child starts a Next-linked chain of elements, and node elements carry their own Child chains.
 * The point, rectangle and filter queries look only at the top-level chain of each DrawDatas,
 * while the ListUp methods walk nested chains recursively. A group counts as a selectable unit
 * only when it is a GroupElement whose Tag is a DrawEntitiesGroupingInfo, and the group helpers
 * look only at such a group's direct children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using App.CellNavigation;
using Valsano.Data;
using Valsano.Drawing;
using Valsano.Drawing.DrawElement;
using Valsano.Utils;

namespace Valsano.Controls.DrawEntities
{
    public static class DrawDatasUtils
    {
        /// <summary>
        /// Gathers the top-level chain of every DrawDatas in order, so elements of later DrawDatas
        /// come after earlier ones and are tested first by FindTopmostHit.
        /// </summary>
        internal static IDrawElement FindElementAtPoint(this DrawDatasControl drawDatas, PointD point, Func<IDrawElement, IDrawElement> predicate)
        {
            List<IDrawElement> children = new List<IDrawElement>();
            foreach (DrawDatas item in drawDatas) {
                children.AddRange(((item.MainRoot as KsNodeDataItem).Child as IDrawElement).ListSiblings());
            }
            return FindTopmostHit(point, children, predicate);
        }

        /// <summary>
        /// Follows Next from e, including e itself, and stops at the first item that is not an
        /// IDrawElement; a null e gives an empty list.
        /// </summary>
        internal static List<IDrawElement> ListSiblings(this IDrawElement e)
        {
            List<IDrawElement> list = new List<IDrawElement>();
            while (e != null) {
                list.Add(e);
                e = e.Next as IDrawElement;
            }
            return list;
        }

        public static List<IDrawElement> ListUpAllElement(this DrawDatasControl drawDataControl)
        {
            List<IDrawElement> list = new List<IDrawElement>();

            foreach (DrawDatas item in drawDataControl) {
                list.AddRange(ListUpAllElement(item));
            }

            return list;
        }

        /// <summary>
        /// Returns elements in depth-first pre-order: a node comes before its children, and those
        /// come before the node's next sibling.
        /// </summary>
        public static List<IDrawElement> ListUpAllElement(this DrawDatas drawDatas)
        {
            List<IDrawElement> list = new List<IDrawElement>();

            if (drawDatas == null || drawDatas.MainRoot.Child == null) {
                return list;
            }

            ListUpAllElementRecur(list, drawDatas.MainRoot.Child);

            return list;
        }

        /// <summary>
        /// Items that are not IDrawElement are skipped, but the walk still continues through their
        /// Next.
        /// </summary>
        private static void ListUpAllElementRecur(List<IDrawElement> list, IDataItem elm)
        {
            while (elm != null) {
                IDrawElement d = elm as IDrawElement;
                if (d != null) {
                    list.Add(d);
                }
                BaseNodeDrawElement nd = d as BaseNodeDrawElement;
                if (nd != null) {
                    ListUpAllElementRecur(list, nd.Child);
                }
                elm = elm.Next;
            }
        }

        /// <summary>
        /// Grouping groups are left out while their contents are listed, as the recursion below
        /// shows.
        /// </summary>
        internal static List<IDrawElement> ListUpSelectableElements(this DrawDatas drawDatas)
        {
            List<IDrawElement> list = new List<IDrawElement>();

            if (drawDatas == null || drawDatas.MainRoot.Child == null) {
                return list;
            }
            ListUpSelectElementRecur(list, drawDatas.MainRoot.Child, true);
            return list;
        }

        /// <summary>
        /// isGetGroup decides whether leaf elements at this level are listed. It is true at the top
        /// level and inside grouping groups, but false under any other node, where only nested
        /// nodes are added. For example, a leaf inside a grouping group is listed, while a leaf
        /// inside a plain node is not.
        /// </summary>
        private static void ListUpSelectElementRecur(List<IDrawElement> list, IDataItem elm, bool isGetGroup)
        {
            while (elm != null) {
                IDrawElement d = elm as IDrawElement;
                if (d != null) {
                    if (d is BaseNodeDrawElement) {
                        if (d.Tag is DrawEntitiesGroupingInfo && d is GroupElement) {
                            ListUpSelectElementRecur(
                                list, (d as BaseNodeDrawElement).Child, true);
                        }
                        else {
                            list.Add(d);
                            ListUpSelectElementRecur(
                                list, (d as BaseNodeDrawElement).Child, false);
                        }
                    } else if (isGetGroup) {
                        list.Add(d);
                    }
                }

                elm = elm.Next;
            }
        }

        /// <summary>
        /// An element is hit if it contains the point or its DistCheckPoint distance is below 1.
        /// Hits are tried from last to first, and the first non-null predicate result wins, so the
        /// predicate can both filter and map an element.
        /// </summary>
        internal static IDrawElement FindTopmostHit(PointD point, List<IDrawElement> drawElements, Func<IDrawElement, IDrawElement> predicate)
        {
            IEnumerable<IDrawElement> hitElements = drawElements
                    .Where(p => p.Contains(point) || (p.DistCheckPoint(point, out double dist) != null && MathEx.CompareDbl(dist, 1) < 0));

            IDrawElement del;
            foreach (IDrawElement de in hitElements.Reverse()) {
                del = predicate(de);
                if (del != null) {
                    return del;
                }
            }
            return null;
        }

        /// <summary>
        /// Lazy: the chains are collected on the first MoveNext. In intersect mode, an element
        /// whose bounding rectangle overlaps rect is yielded; otherwise IsContainsRectangle
        /// decides.
        /// </summary>
        internal static IEnumerable<IDrawElement> EnumerateElementsInRectangle(this DrawDatasControl drawDatas, RectangleD rect, bool isIntersectSelection)
        {
            List<IDrawElement> elms = new List<IDrawElement>();
            foreach (DrawDatas item in drawDatas) {
                elms.AddRange(((item.MainRoot as KsNodeDataItem).Child as IDrawElement).ListSiblings());
            }

            foreach (IDrawElement elm in elms) {
                // Grouping groups go through MatchRectangleSelection, which applies the same
                // CanSelect and rectangle tests as the path below, so a group is yielded as a
                // whole and never its members.
                if (elm.Tag is DrawEntitiesGroupingInfo && elm is GroupElement) {
                    IDrawElement selElment = MatchRectangleSelection(rect, elm, isIntersectSelection);
                    if (selElment != null) {
                        yield return selElment;
                    }
                    continue;
                }
                if (!elm.CanSelect) {
                    continue;
                }
                if (isIntersectSelection) {
                    if (elm.GetRectangle().IntersectsWith(rect)) {
                        yield return elm;
                    }
                    continue;
                }
                if (elm.IsContainsRectangle(rect)) {
                    yield return elm;
                }
            }
        }

        /// <summary>
        /// Lazy; the predicate runs only as the result is enumerated, once per top-level element,
        /// and null results are dropped.
        /// </summary>
        internal static IEnumerable<IDrawElement> EnumerateFilteredElements(this DrawDatasControl drawDatas, Func<IDrawElement, IDrawElement> predicate)
        {
            List<IDrawElement> list = new List<IDrawElement>();
            foreach (DrawDatas item in drawDatas) {
                list.AddRange(((item.MainRoot as KsNodeDataItem).Child as IDrawElement).ListSiblings());
            }
            foreach (IDrawElement child in list) {
                IDrawElement del = predicate(child);
                if (del != null) {
                    yield return del;
                }
            }
        }

        /// <summary>
        /// Returns RectangleD.Empty when there are no DrawDatas.
        /// </summary>
        internal static RectangleD GetUnionBounds(this DrawDatasControl drawDatas)
        {
            RectangleD rect = RectangleD.Empty;

            foreach (DrawDatas item in drawDatas) {
                // The first rectangle is taken as it is instead of being unioned with the empty
                // start value. An empty rectangle from one DrawDatas is likewise replaced by the
                // next one.
                if (rect.IsEmpty) {
                    rect = item.GetMaxRectangle();
                }
                else {
                    rect = RectangleD.Union(rect, item.GetMaxRectangle());
                }
            }

            return rect;
        }

        /// <summary>
        /// outIsNest is true only when the nearest element is tagged with a GroupOutlineElement
        /// whose Group carries DrawEntitiesGroupingInfo.
        /// </summary>
        internal static IDrawElement FindNearestElementWithGroup(this DrawDatas drawDatas, PointD point, out double distance, out bool outIsNest)
        {
            IDrawElement d = drawDatas.FindNearestElement(point, out distance);
            if (d != null) {
                outIsNest = d.Tag is GroupOutlineElement &&
                        (d.Tag as GroupOutlineElement).Group.Tag is DrawEntitiesGroupingInfo;
            }
            else {
                outIsNest = false;
            }
            return d;
        }

        /// <summary>
        /// Lazy, and each enumeration creates new GroupOutlineElement wrappers.
        /// </summary>
        internal static IEnumerable<GroupOutlineElement> ToGroupItemInfoArray(this IEnumerable<GroupElement> groups)
        {
            foreach (GroupElement item in groups) {
                yield return new GroupOutlineElement(item);
            }
        }

        /// <summary>
        /// Finds each grouping group among the top-level elements that has one of elms as a direct
        /// child, compared by reference. Each group is listed once, in the order it is first found.
        /// </summary>
        internal static IEnumerable<GroupElement> FindOwningGroups(this DrawDatasControl drawDatas, IEnumerable<IDrawElement> elms)
        {
            var groups = new List<GroupElement>();

            foreach (var item in elms) {
                drawDatas.EnumerateFilteredElements(p => {
                    if (p.Tag is DrawEntitiesGroupingInfo && p is GroupElement) {
                        foreach (IDrawElement item2 in ((p as GroupElement).Child as IDrawElement)
                                .ListSiblings()) {
                            if (item2 == item) {
                                if (groups.IndexOf(p as GroupElement) == -1) {
                                    groups.Add(p as GroupElement);
                                }
                                return p;
                            }
                        }
                    }
                    return null;
                }).ToArray();
            }

            return groups;
        }

        /// <summary>
        /// Yields the direct children of each outline's group, without the outlines themselves.
        /// </summary>
        internal static IEnumerable<IDrawElement> EnumerateChildrenOfPoints(this IEnumerable<GroupOutlineElement> elms)
        {
            foreach (GroupOutlineElement cm in elms) {
                foreach (IDrawElement cm2 in ((IDrawElement)cm).EnumerateDescendants(false)) {
                    yield return cm2;
                }
            }
        }

        /// <summary>
        /// Only one level is expanded. A value that is not a GroupOutlineElement is yielded as
        /// itself even when includeSelf is false.
        /// </summary>
        internal static IEnumerable<IDrawElement> EnumerateDescendants(this IDrawElement e, bool includeSelf)
        {
            if (e is GroupOutlineElement) {
                if (includeSelf) {
                    yield return e;
                }
                foreach (IDrawElement item in ((e as GroupOutlineElement).Group.Child as IDrawElement).ListSiblings()) {
                    yield return item;
                }
                yield break;
            }
            yield return e;
        }

        /// <summary>
        /// Checks against the list as it grows, so duplicates within lis are also added only once.
        /// </summary>
        internal static void AddUniqueElements(this List<IDrawElement> a, IEnumerable<IDrawElement> lis)
        {
            foreach (IDrawElement item in lis) {
                if (!a.Contains(item)) {
                    a.Add(item);
                }
            }
        }

        /// <summary>
        /// Hit-tests only the direct children of a grouping group, turning the bool predicate into
        /// the mapping form FindTopmostHit expects; any other element returns null.
        /// </summary>
        internal static IDrawElement FindHitInGroup(PointD screenPoint, IDrawElement elm, Func<IDrawElement, bool> predicate)
        {
            if (elm.Tag is DrawEntitiesGroupingInfo && elm is GroupElement) {
                GroupElement group = elm as GroupElement;
                List<IDrawElement> tmpList = new List<IDrawElement>();
                tmpList.AddRange((group.Child as IDrawElement).
                        ListSiblings());
                return FindTopmostHit(screenPoint, tmpList,
                        (p) => predicate(p) ? p : null);
            }
            return null;
        }

        /// <summary>
        /// Returns elm only when it is a selectable grouping group that matches the intersect or
        /// containment test, and null otherwise.
        /// </summary>
        internal static IDrawElement MatchRectangleSelection(RectangleD rect, IDrawElement elm, bool isIntersectSelection)
        {
            if (elm.Tag is DrawEntitiesGroupingInfo && elm is GroupElement && elm.CanSelect) {
                if (isIntersectSelection) {
                    if (elm.GetRectangle().IntersectsWith(rect)) {
                        return elm;
                    }
                }
                else if (elm.IsContainsRectangle(rect)) {
                    return elm;
                }
            }
            return null;
        }
    }
}
