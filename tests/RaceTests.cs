using UnityEngine;
using Xunit;

public class RaceTests {
	[Theory]
	[InlineData(6543, "1:05.43")]
	[InlineData(543, "5.43")]
	[InlineData(-150, "-1.50")]
	[InlineData(75000, "9:59.99")]
	public void ConvertTimeFormatsCentiseconds(int centiSeconds, string expected) {
		Assert.Equal(expected, IngameViewController.ConvertTime(centiSeconds));
	}

	[Fact]
	public void RaceFromPlayToResult() {
		using (Harness game = new Harness()) {
			game.ToMainView();
			game.PlayRace();
			string screen = game.Screen();
			Assert.Contains("label LeftMedals: 1", screen);
		}
	}
}
