using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Classic stages: lines collect the ingredients of the recipe step; a finished dish cooks.</summary>
public class ClassicTest
{
	static int Screen { get { return TutorialController.instance.actualActiveTutorial; } }

	static GameObject At(int row, int col) { return Board.instance.board[row, col]; }

	static string Clock { get { return Play.Find("Time").GetComponent<tk2dTextMesh>().shownText; } }

	static CookingItem Cooking { get { return Orders.instance.CookingQueue[0].GetComponent<CookingItem>(); } }

	[Fact]
	public void Stage1TeachesTheBoardThenCooksADishAndRatesIt()
	{
		Play.Stage(1);
		string[] dish = { "chocolate", "morango", "banana" };
		Play.Type("click Play", "wait 2.1");
		Assert.Equal(2, Screen);
		Play.Type("tap 10 10", "wait 0.1");
		Assert.Equal(1, Screen);
		Play.Arrange(new[] { "FUFUF", "UFUFU", "FUFUF", "AAUFU", "UFAUF" }, dish);
		Play.Type("click " + At(5, 2).name, "click " + At(4, 2).name, "wait 0.3");
		Assert.NotEqual(1, Screen);
		Assert.Contains("chocolate;", Orders.instance.currentReceipt);
		Assert.Equal("01:00", Clock);

		Play.Arrange(new[] { "FFFAU", "UUUFA", "AFAUF", "FAUFA", "AUFAU" }, dish);
		Play.Type("wait 0.1");
		Assert.Single(Orders.instance.CookingQueue);
		Assert.Equal(3, Screen);
		Play.Type("wait 1.6");
		Assert.Equal(CookingFoodState.Raw, Cooking.CookState);
		Play.Type("wait 6");
		Assert.Equal(CookingFoodState.Cooked, Cooking.CookState);
		float before = Play.Score;
		Assert.Equal("01:00", Clock);
		Play.Type("click Cookingblock(Clone)", "wait 0.1");
		Assert.Empty(Orders.instance.CookingQueue);
		Assert.Equal(before + 3 * 10 * 0.5f, Play.Score);
		Assert.Equal("Receita pronta!", Play.Find("CookFeedback(Clone)").GetComponent<TextMesh>().text);
		Assert.Equal(0, Screen);
		Play.Type("wait 2");
		Assert.Equal("00:57", Clock);

		int worth = Orders.instance.recipeScoreWorth;
		Assert.Equal(45, worth);
		int expected = Play.Score >= worth * 5 ? 3 : Play.Score >= worth * 2.5f ? 2 : Play.Score >= worth * 0.625f ? 1 : 0;
		Assert.True(expected >= 1);
		Assert.Equal(expected, GameManager.instance.GetCurrentStarsGained());
	}
}
