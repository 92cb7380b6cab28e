/*
 * Checks three helpers against expected collections: RadixSort's index order against LINQ's
 * OrderBy, CommandLineParser's split of a quoted and escaped string, and NegativeArray's indexing
 * on both sides of zero and its enumeration order.
 */
using System.Collections.Generic;
using System.Linq;
using CRUISE.Util;
using Xunit;

namespace CRUISE.Tests
{
    public class UtilTests
    {
        [Fact]
        public void RadixSortOrdersFloatsWithNegativesFirst()
        {
            RadixSort sort = new RadixSort();
            float[] data = { 3.5f, -1, 0, -7.25f, 2, -0.5f, 10, -300 };
            sort.Sort(data);
            // Indices holds positions, not values; mapping them back through data must give
            // ascending order, negatives first.
            Assert.Equal(data.OrderBy(f => f), sort.Indices.Select(i => data[i]));
            // A second sort of the same length starts from the previous order.
            float[] more = { 1, -2, 3, -4, 5, -6, 7, -8 };
            sort.Sort(more);
            Assert.Equal(more.OrderBy(f => f), sort.Indices.Select(i => more[i]));
            // An empty input must leave no indices rather than keep the eight from the previous
            // sort.
            sort.Sort(new float[0]);
            Assert.Empty(sort.Indices);
        }

        [Fact]
        public void CommandLineParserSplitsQuotedAndEscapedArguments()
        {
            // Either kind of quote groups words and is dropped, so 'd e'f joins into "d ef"; a
            // backslash keeps a following space but stays, with the quote, before a double quote.
            CommandLineParser parser = new CommandLineParser("a  \"b c\" 'd e'f g\\ h x\\\"y");
            Assert.Equal(new[] { "a", "b c", "d ef", "g h", "x\\\"y" }, parser.Arguments);
        }

        [Fact]
        public void NegativeArrayGrowsBothWays()
        {
            NegativeArray<string> array = new NegativeArray<string>();
            // After -3 and 5 are set, the range runs from -3 to 5, nine slots; unset slots read
            // null, and so do indices outside it, such as -4 and 6.
            array[2] = "two";
            array[-3] = "minus three";
            array[0] = "zero";
            array[5] = "five";
            Assert.Equal("minus three", array[-3]);
            Assert.Equal("zero", array[0]);
            Assert.Equal("two", array[2]);
            Assert.Equal("five", array[5]);
            Assert.Null(array[-1]);
            Assert.Null(array[-4]);
            Assert.Null(array[6]);
            // Enumeration runs from the lowest index to the highest, unset slots included.
            Assert.Equal(new[] { "minus three", null, null, "zero", null, "two", null, null, "five" }, array.Cast<string>());
        }
    }
}
