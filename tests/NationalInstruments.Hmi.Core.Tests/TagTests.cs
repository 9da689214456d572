/*
 * Checks the tags built by TagFactory: their value, type, timestamp and weight, how they are
 * formatted, which types can be unset, and how tags order and compare. The ordering and equality
 * tests cast to TagValue so that its operators are used.
 */
using System;
using NationalInstruments.DataTypes;
using NationalInstruments.Hmi.Core.Services;
using Xunit;

namespace NationalInstruments.Hmi.Core.Tests
{
    public class TagTests
    {
        [Fact]
        public void TagsCarryValueTypeTimeAndWeight()
        {
            var time = PrecisionDateTime.Now;

            var scalar = TagFactory.CreateTag(time, 5);
            var vector = TagFactory.CreateTag(time, new[] { 1.0, 2.0 });
            var matrix = TagFactory.CreateTag(time, new long[,] { { 1, 2 }, { 3, 4 } });

            Assert.Equal(5, scalar.Value);
            Assert.Equal(NITypes.Int32, scalar.ValueType);
            Assert.Equal(time, scalar.Timestamp);
            Assert.False(scalar.IsUnset);
            Assert.Equal(NITypes.DoubleArray1D, vector.ValueType);
            Assert.Equal(NITypes.Int64Array2D, matrix.ValueType);
            // Weight grows with rank: 1 for a scalar, 2 for a 1-D array and 3 for a 2-D array.
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, new[] { scalar.Weight, vector.Weight, matrix.Weight });
            // A vector is formatted with a space before each element, while a matrix separates its
            // rows with "; ".
            Assert.Equal("[ 1 2]", vector.ToString());
            Assert.Equal("[1 2; 3 4]", matrix.ToString());
            Assert.Equal(5.0, scalar.TagToDouble());
            Assert.Equal("Idle", TagFactory.CreateTag("Idle").ToString());
        }

        [Fact]
        public void OnlyDoubleAndStringTagsCanBeUnset()
        {
            // An unset double holds NaN and an unset string holds the empty string. An unset Int32
            // throws NotSupportedException.
            var unsetDouble = TagFactory.CreateUnsetTag(NITypes.Double);
            var unsetString = TagFactory.CreateUnsetTag(NITypes.String);

            Assert.True(unsetDouble.IsUnset);
            Assert.True(double.IsNaN((double)unsetDouble.Value));
            Assert.True(unsetString.IsUnset);
            Assert.Equal(string.Empty, unsetString.Value);
            Assert.Throws<NotSupportedException>(() => TagFactory.CreateUnsetTag(NITypes.Int32));
        }

        [Fact]
        public void TagsOrderByKindThenValue()
        {
            var five = (TagValue)TagFactory.CreateTag(5);
            var sevenAndAHalf = (TagValue)TagFactory.CreateTag(7.5);
            var vector = (TagValue)TagFactory.CreateTag(new[] { 1, 2 });
            var matrix = (TagValue)TagFactory.CreateTag(new[,] { { 1.0 } });

            // Scalars order by value and come before any array, and a 1-D array comes before a 2-D
            // array.
            Assert.True(five < sevenAndAHalf);
            Assert.True(sevenAndAHalf < vector);
            Assert.True(matrix > vector);
            // Null orders below any tag.
            Assert.True(null < five);
            // String tags compare as text, so "10" is less than "9".
            Assert.True(((TagValue)TagFactory.CreateTag("10")) < (TagValue)TagFactory.CreateTag("9"));
            // Comparing a tag with something that is not a tag throws ArgumentException.
            Assert.Throws<ArgumentException>(() => five.CompareTo("5"));
        }

        [Fact]
        public void TagsAreEqualByValue()
        {
            // Equality is by value across numeric types: int 5 equals 5.0, and the same holds for
            // arrays element by element.
            Assert.True((TagValue)TagFactory.CreateTag(5) == (TagValue)TagFactory.CreateTag(5.0));
            Assert.True((TagValue)TagFactory.CreateTag(new[] { 1, 2 }) == (TagValue)TagFactory.CreateTag(new[] { 1.0, 2.0 }));
            Assert.True((TagValue)TagFactory.CreateTag(new[] { 1.0 }) != (TagValue)TagFactory.CreateTag(new[] { 1.0, 2.0 }));
            // Tags that are equal must also have equal hash codes, including int and double arrays
            // holding the same numbers.
            Assert.Equal(TagFactory.CreateTag(new[] { 1, 2 }).GetHashCode(), TagFactory.CreateTag(new[] { 1.0, 2.0 }).GetHashCode());
            Assert.Equal(TagFactory.CreateTag(new[,] { { 1.0 } }).GetHashCode(), TagFactory.CreateTag(new[,] { { 1.0 } }).GetHashCode());
            // A 1×2 matrix and a 2×1 matrix differ, because shape counts as well as elements.
            Assert.False(TagFactory.CreateTag(new[,] { { 1, 2 } }).Equals(TagFactory.CreateTag(new[,] { { 1 }, { 2 } })));
            Assert.True((TagValue)TagFactory.CreateTag("a") != (TagValue)TagFactory.CreateTag(new[] { 1.0 }));
            // A tag is never equal to null.
            Assert.True((TagValue)TagFactory.CreateTag("a") != null);
        }
    }
}
