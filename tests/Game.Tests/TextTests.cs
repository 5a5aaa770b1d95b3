/*
 * Pins exact formatted strings for grouped prices, k and m amounts and coloured text, under the
 * invariant culture.
 */
using System.Globalization;
using Xunit;

public class TextTests {
	[Fact]
	public void J25_PriceGroupingAndLargeAmounts() {
		// The invariant culture fixes the group and decimal separators, whatever the machine's
		// locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Assert.Equal("999", TT.price(999));
		Assert.Equal("1,234,567", TT.price(1234567));
		Assert.Equal("-,100", TT.price(-100));
		Assert.Equal("1.5k", TT.formatLargeCurrency(1500));
		Assert.Equal("1k", TT.formatLargeCurrency(1000));
		Assert.Equal("2m", TT.formatLargeCurrency(2000000));
		Assert.Equal("12", TT.formatLargeCurrency(12));
		Assert.Equal("<color=#DFC960>5</color>", TT.blue("5"));
	}
}
