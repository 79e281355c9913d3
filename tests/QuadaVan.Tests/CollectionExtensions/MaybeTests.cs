/*
 * Checks Maybe<T>. Do hands a present value to its action, WhenNoneDo runs only when there is no
 * value, and Some(null) behaves as None.
 */
using System.Collections.Generic;
using QuadaVan.CollectionExtensions;
using Xunit;

namespace QuadaVan.Tests.CollectionExtensions
{
    public class MaybeTests
    {
        [Fact]
        public void SomeHandsItsValueOnAndNoneRunsTheFallback()
        {
            var seen = new List<string>();
            bool none = false;
            var some = Maybe<string>.Some("a");
            // Some("a") passes "a" to seen.Add, and its WhenNoneDo callback is skipped, so none
            // stays false.
            some.Do(seen.Add);
            some.WhenNoneDo(() => none = true);
            Assert.True(some.HasValue);
            Assert.Equal("a", some.Value);
            Assert.Equal(new[] { "a" }, seen);
            Assert.False(none);
            Maybe<string>.None().WhenNoneDo(() => none = true);
            Assert.True(none);
        }

        [Fact]
        public void SomeOfNullIsNone()
        {
            var maybe = Maybe<string>.Some(null);
            Assert.False(maybe.HasValue);
            Assert.Null(maybe.Value);
            // Assert.Empty takes an IEnumerable, so a Maybe can be enumerated, and one without a
            // value yields no items.
            Assert.Empty(maybe);
        }
    }
}
