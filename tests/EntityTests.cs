using UnityEngine;
using Xunit;

public class EntityTests
{
	private static Scene NewScene()
	{
		EngineLoop.Reset();
		Scene scene = new Scene();
		LevelShape shape = new LevelShape();
		shape.SetRadius(1f);
		scene.AddObject<LevelShape>(shape);
		scene.AddComponent<PositionComponent>(new PositionComponent(scene));
		scene.AddComponent<MovementComponent>(new MovementComponent(scene));
		scene.AddComponent<JumpComponent>(new JumpComponent(scene));
		scene.AddComponent<InputComponent>(new InputComponent(scene));
		scene.AddSystem<MovementSystem>(new MovementSystem(scene));
		return scene;
	}

	/// <summary>An entity at the angle, on the rim of the unit circle, with a position and the given component.</summary>
	private static Entity Placed(Scene scene, float angle, System.Type component)
	{
		Entity entity = EntityUtils.CreateEntityWithComponents(scene, typeof(PositionComponent), component);
		PositionComponent positions = scene.GetComponent<PositionComponent>();
		positions.mPositions[positions.GetComponentIndex(entity).Id] = new Vector2(angle, 1f);
		return entity;
	}

	private static Entity Runner(Scene scene, float angle, float velocity)
	{
		Entity entity = Placed(scene, angle, typeof(MovementComponent));
		MovementComponent movements = scene.GetComponent<MovementComponent>();
		movements.mPerimeterVelocities[movements.GetComponentIndex(entity).Id] = velocity;
		return entity;
	}

	private static Entity Indented(Scene scene, EntityType type, float angle)
	{
		Entity entity = Placed(scene, angle, typeof(IndentComponent));
		IndentComponent indents = scene.GetComponent<IndentComponent>();
		indents.mEntityTypes[indents.GetComponentIndex(entity).Id] = type;
		return entity;
	}

	// A teleport exit too close to a triangle moves ahead of it (clockwise runner), pulled back by a third of the indent and stored within one turn; a triangle far from every exit keeps its angle.
	[Fact]
	public void IndentingMovesOnlyWhatIsTooCloseToAnExit()
	{
		EngineLoop.Reset();
		Scene scene = new Scene();
		scene.AddComponent<PositionComponent>(new PositionComponent(scene));
		scene.AddComponent<IndentComponent>(new IndentComponent(scene));
		scene.AddComponent<PlayerComponent>(new PlayerComponent(scene));
		scene.AddSystem<IndentingSystem>(new IndentingSystem(scene));
		PositionComponent positions = scene.GetComponent<PositionComponent>();
		Entity player = EntityUtils.CreateEntityWithComponents(scene, typeof(PositionComponent), typeof(PlayerComponent));
		positions.mTransforms[positions.GetComponentIndex(player).Id] = new GameObject("player").transform;
		Entity triangle = Indented(scene, EntityType.Triangle, 6.0f);
		Entity exit = Indented(scene, EntityType.TeleportExit, 6.1f);
		Entity far = Indented(scene, EntityType.Triangle, 3.0f);

		scene.RunFrame();

		float indent = Mathf.PI / 8f + Mathf.Deg2Rad;
		Assert.Equal(6.0f, positions.mPositions[positions.GetComponentIndex(triangle).Id].x);
		Assert.Equal(6.0f + indent * 2 / 3, positions.mPositions[positions.GetComponentIndex(exit).Id].x, 4);
		Assert.Equal(3.0f, positions.mPositions[positions.GetComponentIndex(far).Id].x);
	}

	// Growable managers keep earlier slots when they grow; a destroyed entity leaves every manager and the last component takes its slot with its data.
	[Fact]
	public void DestroyedEntityLeavesEveryManagerAndLastComponentTakesItsSlot()
	{
		Scene scene = NewScene();
		PositionComponent positions = scene.GetComponent<PositionComponent>();
		MovementComponent movements = scene.GetComponent<MovementComponent>();
		Entity a = Runner(scene, 1f, 0.6f);
		Entity b = Runner(scene, 2f, 1.2f);
		Entity c = Runner(scene, 3f, 2.4f);

		scene.GetEntityManager().DestroyEntity(b);
		scene.RunFrame();

		Assert.Equal(2, positions.GetComponentCount().Id);
		Assert.Equal(2, movements.GetComponentCount().Id);
		Assert.False(positions.GetComponentIndexOptional(b).IsValid());
		Assert.False(movements.GetComponentIndexOptional(b).IsValid());
		Assert.Equal(1, positions.GetComponentIndex(c).Id);
		Assert.Equal(c, movements.GetOwner(1));
		Assert.Equal(1f + 0.6f * Time.deltaTime, positions.mPositions[positions.GetComponentIndex(a).Id].x, 5);
		Assert.Equal(3f + 2.4f * Time.deltaTime, positions.mPositions[1].x, 5);
	}

	// A kept handle of a destroyed entity, an invalid handle or an entity without the component find nothing, and destroying the stale handle spares the entity that reuses its id.
	[Fact]
	public void StaleOrMissingEntityHasNoComponent()
	{
		Scene scene = NewScene();
		PositionComponent positions = scene.GetComponent<PositionComponent>();
		Entity old = Runner(scene, 1f, 1f);
		scene.GetEntityManager().DestroyEntity(old);
		Entity reused = Runner(scene, 2f, 1f);
		Entity bare = scene.GetEntityManager().CreateEntity();

		Assert.Equal(old.Id, reused.Id);
		Assert.NotEqual(old, reused);
		Assert.False(positions.GetComponentIndexOptional(old).IsValid());
		Assert.False(positions.GetComponentIndexOptional(bare).IsValid());
		Assert.False(positions.GetComponentIndexOptional(Entity.Invalid()).IsValid());
		Assert.False(positions.CreateComponent(Entity.Invalid()).IsValid());
		scene.GetEntityManager().DestroyEntity(old);
		Assert.Equal(0, positions.GetComponentIndexOptional(reused).Id);
	}

	// A full fixed-capacity manager refuses; EntityUtils rolls the entity back without destroying the object of the component that last used the reused slot.
	[Fact]
	public void FullFixedManagerRefusesAndRollbackSparesOthers()
	{
		Scene scene = NewScene();
		PositionComponent positions = scene.GetComponent<PositionComponent>();
		InputComponent inputs = scene.GetComponent<InputComponent>();
		Entity holder = EntityUtils.CreateEntityWithComponents(scene, typeof(InputComponent));
		Entity first = EntityUtils.CreateEntityWithComponents(scene, typeof(PositionComponent));
		Entity second = EntityUtils.CreateEntityWithComponents(scene, typeof(PositionComponent));
		GameObject shown = new GameObject("second");
		positions.mTransforms[positions.GetComponentIndex(second).Id] = shown.transform;
		scene.GetEntityManager().DestroyEntity(first);

		Entity refused = EntityUtils.CreateEntityWithComponents(scene, typeof(PositionComponent), typeof(InputComponent));
		EngineLoop.RunFrame();

		Assert.False(refused.IsValid());
		Assert.False(inputs.CreateComponent(scene.GetEntityManager().CreateEntity()).IsValid());
		Assert.Equal(holder, inputs.GetOwner(0));
		Assert.Equal(1, positions.GetComponentCount().Id);
		Assert.Equal(second, positions.GetOwner(0));
		Assert.True(shown != null);
	}

	// In the game's scene, a second player is refused (one input slot) and the first player and every manager stay as they were.
	[Fact]
	public void SecondPlayerIsRefusedAndTheFirstIsKept()
	{
		TestScene.Start();
		TestScene.Run("tap", "wait 0.5");
		Scene scene = TestScene.Scene;
		PositionComponent positions = scene.GetComponent<PositionComponent>();
		PlayerComponent players = scene.GetComponent<PlayerComponent>();
		Entity player = players.GetOwner(0);
		int positionCount = positions.GetComponentCount().Id;

		Entity refused = scene.GetObject<Factory>().CreatePlayer(0f, new PlayerDefinition { velocity = 1f, scale = Vector2.one }, Skin.Default);
		EngineLoop.RunFrame();

		Assert.False(refused.IsValid());
		Assert.Equal(1, players.GetComponentCount().Id);
		Assert.Equal(positionCount, positions.GetComponentCount().Id);
		Assert.True(positions.mTransforms[positions.GetComponentIndex(player).Id] != null);
	}
}
