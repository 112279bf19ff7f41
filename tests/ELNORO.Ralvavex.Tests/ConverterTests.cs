/*
 * Calls value converters and string helpers directly with the invariant culture and checks their
 * output for sample inputs, including null and empty values.
 */
using System.Globalization;
using ELNORO.Ralvavex.Classes;
using ELNORO.Ralvavex.Converters;

namespace ELNORO.Ralvavex.Tests;

public class ConverterTests
{
    private static object Convert(IValueConverter converter, object value, object parameter = null) =>
        converter.Convert(value, typeof(string), parameter, CultureInfo.InvariantCulture);

    /// <summary>
    /// With limit 6, "aaa bbbb" is expected to stop at the word break ("aaa..."), while a "|1"
    /// suffix keeps the hard cut at six characters ("aaa bb..."). Text without a space is cut at
    /// six characters. "abcdef", exactly six long, still gets the ellipsis.
    /// </summary>
    [Theory]
    [InlineData("short text", null, "short text")]
    [InlineData("aaa bbbb", "6", "aaa...")]
    [InlineData("aaa bbbb", "6|1", "aaa bb...")]
    [InlineData("abcdefgh", "6", "abcdef...")]
    [InlineData("abcdef", "6", "abcdef...")]
    public void TextCutter_cuts_at_a_word_break_unless_hard(string text, string parameter, string expected)
    {
        Assert.Equal(expected, Convert(new TextCutter(), text, parameter));
    }

    /// <summary>
    /// The parameter "e" is the ending: counts 0 and 2 get it, and 1 gets an empty string.
    /// </summary>
    [Theory]
    [InlineData(0, "e")]
    [InlineData(1, "")]
    [InlineData(2, "e")]
    public void IntToPluralConverter_adds_the_ending_unless_one(int count, string expected)
    {
        Assert.Equal(expected, Convert(new IntToPluralConverter(), count, "e"));
    }

    [Fact]
    public void DateToStringConverter_writes_a_german_date()
    {
        // The time of day is dropped, and a value that is not a DateTime comes back unchanged.
        Assert.Equal("03.11.2024", Convert(new DateToStringConverter(), new DateTime(2024, 11, 3, 15, 30, 0)));
        Assert.Equal("no date", Convert(new DateToStringConverter(), "no date"));
    }

    [Fact]
    public void IsNullOrEmptyBooleanConverter_is_true_only_for_text()
    {
        Assert.Equal(true, Convert(new IsNullOrEmptyBooleanConverter(), "Neu"));
        Assert.Equal(false, Convert(new IsNullOrEmptyBooleanConverter(), ""));
        Assert.Equal(false, Convert(new IsNullOrEmptyBooleanConverter(), null));
    }

    [Fact]
    public void Base64Encode_encodes_utf8()
    {
        // "ä" is two bytes in UTF-8, and those two bytes encode to "w6Q=".
        Assert.Equal("aGk=", "hi".Base64Encode());
        Assert.Equal("w6Q=", "ä".Base64Encode());
    }

    [Fact]
    public void AddHtmlBodyUtf8_wraps_text_in_a_page_and_leaves_nothing_empty()
    {
        var html = "<p>Hallo</p>".AddHtmlBodyUtf8();
        Assert.Contains("<!DOCTYPE html>", html);
        Assert.Contains("<p>Hallo</p>", html);
        Assert.Contains("charset=\"utf-8\"", html);

        // Empty and null input give an empty string rather than an empty page. Type 1 adds the
        // button styles, and a second argument appears in the page as given.
        Assert.Equal(string.Empty, "".AddHtmlBodyUtf8());
        Assert.Equal(string.Empty, ((string)null).AddHtmlBodyUtf8());
        Assert.Contains(".btn-container", "x".AddHtmlBodyUtf8(type: 1));
        Assert.Contains("body { color: red; }", "x".AddHtmlBodyUtf8("body { color: red; }"));
    }
}
