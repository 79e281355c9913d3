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
            Assert.Equal(new[] { "b", "a", "c", "d" }, IListExtensions.Reverse(list).ToArray());
        }
    }
}
