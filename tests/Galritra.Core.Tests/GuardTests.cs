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
            // A passing check returns the guard, so Value gives back the very object that was
            // passed in.
            Assert.Same(table, Guard<DataTable>.Require("table", table).IsNotNull().Value);

            var nullError = Assert.Throws<ArgumentNullException>(() => Guard<DataTable>.Require("table", null).IsNotNull());
            // ParamName is the name given to Require.
            Assert.Equal("table", nullError.ParamName);
            Assert.ThrowsAny<ArgumentException>(() => Guard<string>.Require("name", "").IsNotNullOrEmpty());
            Assert.ThrowsAny<ArgumentException>(() => Guard<DataTable>.Require("table", table).IsTrue(t => t.Rows.Count > 0));
        }
    }
}
