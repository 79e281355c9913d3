/*
 * Checks the in-place reordering extensions of IList<T>. The expected lists show that MoveUp swaps
 * an item with the one after it and MoveDown swaps it with the one before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadaVan.CollectionExtensions;
using Xunit;

namespace QuadaVan.Tests.CollectionExtensions
{
    public class IListExtensionsTests
    {
        [Fact]
        public void ReordersItemsInPlace()
        {
            var list = new List<string> { "a", "b", "c", "d" };
            list.MoveUp("a");
            Assert.Equal(new[] { "b", "a", "c", "d" }, list);
            list.MoveDown("c");
            Assert.Equal(new[] { "b", "c", "a", "d" }, list);
            list.SwapIndexes(0, 3);
            Assert.Equal(new[] { "d", "c", "a", "b" }, list);
            // Called through the static class because List<T> has its own void Reverse() instance
            // method, which the compiler would choose over the extension. Here the extension
            // yields the current order [d, c, a, b] backwards.
            Assert.Equal(new[] { "b", "a", "c", "d" }, IListExtensions.Reverse(list).ToArray());
        }

        [Fact]
        public void MovesStopAtTheEndsAndAMissingItemThrows()
        {
            var list = new List<int> { 1, 2, 3 };
            // 3 is already last and 1 is already first, so both moves leave the list as it is. An
            // item that is not in the list throws ArgumentException instead.
            list.MoveUp(3);
            list.MoveDown(1);
            Assert.Equal(new[] { 1, 2, 3 }, list);
            Assert.Throws<ArgumentException>(() => list.MoveUp(4));
            Assert.Throws<ArgumentException>(() => list.MoveDown(4));
        }
    }
}
