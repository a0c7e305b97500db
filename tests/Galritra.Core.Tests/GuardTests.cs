/*
 * Tests the argument guard: Require wraps a value under a parameter name, each rule returns the
 * guard so rules can be chained, and Value gives the wrapped object back; a rule that fails throws
 * instead of returning.
 */
using System;
using System.Data;
using Xunit;

namespace Galritra.Core.Tests
{
    public class GuardTests
    {
        [Fact]
        public void RequireThrowsForTheArgumentThatBreaksTheRule()
        {
            var table = new DataTable();
            // A passing rule returns the very object handed to Require, not a copy.
            Assert.Same(table, Guard<DataTable>.Require("table", table).IsNotNull().Value);

            var nullError = Assert.Throws<ArgumentNullException>(() => Guard<DataTable>.Require("table", null).IsNotNull());
            // The name given to Require is the ParamName the exception reports.
            Assert.Equal("table", nullError.ParamName);
            Assert.ThrowsAny<ArgumentException>(() => Guard<string>.Require("name", "").IsNotNullOrEmpty());
            // Empty text and a predicate that returns false, here a table with no rows, throw some
            // ArgumentException subtype.
            Assert.ThrowsAny<ArgumentException>(() => Guard<DataTable>.Require("table", table).IsTrue(t => t.Rows.Count > 0));

            // a chained equality check is made, not object.Equals
            Assert.Equal(3, Guard<int>.Require("count", 3).Equals(3).IsLargerThan(2).Value);
            // A mismatch throws for int, double and DateTime values alike.
            Assert.Throws<ArgumentException>(() => Guard<int>.Require("count", 3).Equals(4));
            Assert.Throws<ArgumentException>(() => Guard<double>.Require("width", 0.5).Equals(0.25));
            // NaN compared with NaN counts as a mismatch and throws.
            Assert.Throws<ArgumentException>(() => Guard<double>.Require("width", double.NaN).Equals(double.NaN));
            Assert.Throws<ArgumentException>(() => Guard<DateTime>.Require("date", new DateTime(2020, 1, 1)).Equals(new DateTime(2021, 1, 1)));
        }
    }
}
