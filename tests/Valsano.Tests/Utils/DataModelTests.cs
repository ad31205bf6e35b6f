/*
 * Checks small model and utility rules on in-memory data: day counting and holiday rules in
 * KPDBarItem, parameter parsing from GDI comment XML, setting a dotted property path on every
 * object of a list, and moving list items by an offset.
 */
using System;
using System.Collections.Generic;
using Valsano.Data;
using Valsano.Utils;
using Valsano.Utils.Drawing;
using Valsano.Utils.KPD;
using Valsano.Utils.Linq;
using Xunit;

namespace Valsano.Tests.Utils
{
    /// <summary>Rules the schedule and drawing jobs rest on: work days of a bar, GDI comment parameters.</summary>
    public class DataModelTests
    {
        [Fact]
        public void KPDBarItem_CountsWorkDaysLessHolidays_RejectsDuplicateHolidayAndReversedDates()
        {
            // April 1 to 10 counts both ends, which is 10 days. The April 7 holiday makes
            // WorkCount 9. Adding April 7 again as a DateTime throws, so a KsDateData and a
            // DateTime for the same day count as duplicates.
            var bar = new KPDBarItem(new DateTime(2024, 4, 1), new DateTime(2024, 4, 10));
            bar.休日リスト.Add(new KsDateData(2024, 4, 7));
            Assert.Throws<InvalidOperationException>(() => bar.休日リスト.Add(new DateTime(2024, 4, 7)));
            Assert.Equal(9, bar.WorkCount);
            Assert.Throws<InvalidOperationException>(() => new KPDBarItem(new DateTime(2024, 4, 10), new DateTime(2024, 4, 1)));
        }

        [Fact]
        public void GDICommentUtils_ConvertsParamsAndDropsUnconvertible()
        {
            const string comment = "<params><Til>T</Til><W>12</W><Pt0>3</Pt0><Pt1>x</Pt1><Pt2>5</Pt2></params>";
            // W parses to 12, and a missing H gives null rather than 0. In the Pt array the
            // unparsable Pt1 is dropped, leaving 3 and 5.
            Assert.Equal(12, GDICommentUtils.GetParamValue<int>(comment, "W"));
            Assert.Null(GDICommentUtils.GetParamValue<int>(comment, "H"));
            Assert.Equal(new[] { 3, 5 }, GDICommentUtils.GetParamArray<int>(comment, "Pt"));
        }

        private class Inner { public string Name { get; set; } }
        private class Outer { public Inner Inner { get; set; } = new Inner(); }

        [Fact]
        public void RefrectionUtils_SetValueWithDottedPath_SetsEverySelectedObject()
        {
            var selected = new List<Outer> { new Outer(), new Outer() };
            // The dotted path goes through Inner to Name, and the value is set on both selected
            // objects.
            RefrectionUtils.SetValue(selected, "Inner.Name", "x");
            Assert.Equal("x", selected[0].Inner.Name);
            Assert.Equal("x", selected[1].Inner.Name);
        }

        [Fact]
        public void GenericLinq_OffsetItem_MovesItemsAndLeavesTheListForAMissingItem()
        {
            var list = new[] { "a", "b", "c" };
            // Offset 1 moves "a" one place later. An item that is not in the list leaves the order
            // as it was.
            Assert.Equal(new[] { "b", "a", "c" }, list.OffsetItem(new[] { "a" }, 1));
            Assert.Equal(list, list.OffsetItem(new[] { "x" }, 1));
        }
    }
}
