using System.Linq;
using Normerix;
using Xunit;

public class LevelDataTests
{
	// Level indices past the last read the last level's info, narrative, shape and definition (one cached definition per clamped index).
	[Fact]
	public void IndicesPastTheLastClampToTheLastLevel()
	{
		LevelData data = LevelData.Instance;
		int last = data.LevelCount - 1;

		Assert.Same(data.GetLevelInfo(last), data.GetLevelInfo(last + 25));
		Assert.Equal(data.GetNarrativeForLevelIndex(last), data.GetNarrativeForLevelIndex(last + 1));
		Assert.Equal(data.GetLevelInfo(last).radius, data.GetShapeForLevel(last + 80).radius);
		Assert.Same(data.GetLevelDefinition(last), data.GetLevelDefinition(last + 5));
		Assert.Same(data.GetLevelDefinition(last + 5), data.GetLevelDefinition(last));
	}

	// Every level file parses and builds through the game's level start, each in a fresh scene: its radius, one player, a warning sign of the element's type per ground element, cannons at once, then every sign spawns its obstacle; past the last, only the player.
	[Fact]
	public void EveryLevelBuildsItsElements()
	{
		int count = LevelData.Instance.LevelCount;
		for (int i = 0; i <= count; i++)
		{
			TestScene.Start();
			Scene scene = TestScene.Scene;
			GameElement[] elements = i < count ? LevelData.Instance.GetLevelDefinition(i).gameElements : new GameElement[0];
			GameElement[] grounds = elements.Where(e => e.item != "cannon").ToArray();

			SceneBuilder.Get<GameRunController>().StartLevel(i, LevelMode.Practice, ChallengeType.Regular);
			string output = TestScene.Run("wait 0.05");

			Assert.Equal(LevelData.Instance.GetLevelInfo(i).radius, scene.GetObject<LevelShape>().Radius);
			Assert.Equal(1, scene.GetComponent<PlayerComponent>().GetComponentCount().Id);
			SpawnerComponent spawners = scene.GetComponent<SpawnerComponent>();
			Assert.Equal(grounds.Length, spawners.GetComponentCount().Id);
			Assert.Equal(elements.Length - grounds.Length, scene.GetComponent<ProjectileSpawnerComponent>().GetComponentCount().Id);
			EntityDefinitionComponent definitions = scene.GetComponent<EntityDefinitionComponent>();
			for (int s = 0; s < spawners.GetComponentCount().Id; s++)
			{
				EntityType type = definitions.mEntityDefinitions[definitions.GetComponentIndex(spawners.mDefinitionEntities[s]).Id].entityType;
				Assert.Equal(grounds[s].item, type.ToString(), true);
			}

			output += TestScene.Run("wait 1");
			Assert.Equal(0, spawners.GetComponentCount().Id);
			Assert.True(scene.GetComponent<PositionComponent>().GetComponentCount().Id >= 1 + elements.Length, "level " + (i + 1));
			Assert.DoesNotContain("Failed to create", output);
			Assert.DoesNotContain("Exception", output);
		}
	}
}
