/*
 * Checks that ConvertType.Convert.ToFloat reads an int's bit pattern as an IEEE 754 single, with
 * one positive and one negative case.
 */
using Xunit;

public class ConvertTypeTests
{
    [Fact]
    public void ToFloatReadsTheBitsAsIeee754()
    {
        int givenVal = 0x3F800000;
        ConvertType.Convert.ToFloat(out givenVal, out float reVal);
        Assert.Equal(1f, reVal);
        givenVal = unchecked((int)0xC0490FDB);
        ConvertType.Convert.ToFloat(out givenVal, out reVal);
        Assert.Equal(-3.1415927f, reVal);
    }
}
