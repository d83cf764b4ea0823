/*
 * Moves teleport exits apart from other indent entities along the circle, so that none of them
 * starts within minIndent radians of a neighbour. Each indent entity is handled once: it is
 * compared with every entity already placed, pushed past any that is too close, and then added to
 * mProcessedEntities. The push direction follows the player's running direction, which is read
 * from the sign of the player transform's x scale. Entities flagged as already indented are
 * recorded without being moved. Entities whose indent component is destroyed are removed from the
 * list through that component's event.
 */
using UnityEngine;
using System.Collections.Generic;
using RunAround.Utils;

public class IndentingSystem : Processor {

	private IndentComponent mIndentComponent;
	private PositionComponent mPositionComponent;
	private PlayerComponent mPlayerComponent;
	/// <summary>
	/// sign is written by IndentNeeded and read right after it in RunFrame. It equals
	/// playerDirection when the entity being placed is a teleport exit, and -playerDirection when
	/// only the placed neighbour is one.
	/// </summary>
	private float minIndent, indent, playerDirection, sign; // player moves clockwise (playerDirection == 1) or counter clockwise (playerDirection == -1)
	/// <summary>
	/// Holds each entity at most once, because RunFrame skips any entity already in it.
	/// </summary>
	private List<Entity> mProcessedEntities = new List<Entity>();
	
	public IndentingSystem(Scene scene) {
		mIndentComponent = scene.GetComponent<IndentComponent>();
		mPositionComponent = scene.GetComponent<PositionComponent>();
		mPlayerComponent = scene.GetComponent<PlayerComponent>();
		// Keeps the processed list limited to entities that still have an indent component, which
		// getEntityType and getEntityPosition look up. The subscription is removed in OnDestroy.
		mIndentComponent.OnIndentComponentDestroyed += OnIndentComponentDestroyed;
		minIndent = Mathf.PI / 8f; // 22.5 degrees
		// Because indent is slightly larger than minIndent, an entity pushed to neighbour ± indent
		// is no longer within minIndent of that neighbour.
		indent = minIndent + Mathf.Deg2Rad; // 1 degree of extra indenting
	}
	
	public override void OnDestroy() {
		mIndentComponent.OnIndentComponentDestroyed -= OnIndentComponentDestroyed;
	}

	private void OnIndentComponentDestroyed(Entity entity) {
		mProcessedEntities.Remove(entity);
	}
	
	override public void RunFrame() {
		// The player direction is refreshed every frame, but only when there are indent entities
		// to place.
		if (mIndentComponent.GetComponentCount().Id > 0) {
			DefinePlayerDirection();
		}
		
		for (var indentIndex = new ComponentManager<IndentComponent>.Index(0);
			indentIndex < mIndentComponent.GetComponentCount();
			++indentIndex) {
			var entity = mIndentComponent.GetOwner(indentIndex);
			if (mProcessedEntities.Contains(entity)) {
				continue;
			}
			if (mIndentComponent.mAlreadyIndentedFlags[indentIndex.Id]) {
				mProcessedEntities.Add(entity);
				continue;
			}
			var positionIndex = mPositionComponent.GetComponentIndex(entity);
			var entityAngle = mPositionComponent.mPositions[positionIndex.Id].x;
			var entityType = mIndentComponent.mEntityTypes[indentIndex.Id];

			var retry = false;
			var indented = false;
			// The scan repeats after any push, because the new angle may now be too close to a
			// neighbour that was already checked. Example with playerDirection 1: an exit at 0.1
			// rad against a placed entity at 0 differs by 0.1 < π/8 ≈ 0.393, so it moves to 0 +
			// 0.410 ≈ 0.410 and the list is scanned again.
			while (retry == false) {
				retry = true;
				foreach (var processedEntity in mProcessedEntities) {
					// Pairs in which neither entity is a teleport exit are never pushed apart.
					var processedType = getEntityType(processedEntity);
					if (!IndentNeeded(entityType, processedType)) {
						continue;
					}
					var processedAngle = getEntityPosition(processedEntity);
					var angleDifference = Mathf.Abs(entityAngle - processedAngle);
					// The second test catches neighbours on opposite sides of the 0/2π seam.
					// Example: 6.2 and 0.05 differ by about 6.15, which is only 0.13 away from 2π.
					if (angleDifference < minIndent || Mathf.Abs(angleDifference - 2 * Mathf.PI) < minIndent) {
						entityAngle = (processedAngle + indent * sign).Wrap(2 * Mathf.PI);
						retry = false;
						indented = true;
					}
				}
			}
			
			// A moved entity's stored angle is pulled back by a third of the indent toward the
			// neighbour. Only the search itself uses the full indent.
			if (indented) {
				mPositionComponent.mPositions[positionIndex.Id].x = (entityAngle - sign * indent / 3).Wrap(2 * Mathf.PI);
			}
			mProcessedEntities.Add(entity);
		}
	}
	
	/// <summary>
	/// Both helpers need the entity to still own the looked-up component. The destroy handler keeps
	/// this true for every entity in the processed list.
	/// </summary>
	private EntityType getEntityType(Entity entity) {
		var entityIndex = mIndentComponent.GetComponentIndex(entity);
		return mIndentComponent.mEntityTypes[entityIndex.Id];
	}
	
	private float getEntityPosition(Entity entity) {
		var entityIndex = mPositionComponent.GetComponentIndex(entity);
		return mPositionComponent.mPositions[entityIndex.Id].x;
	}

	/// <summary>
	/// Returns true when either type is a teleport exit. It also sets sign, so an exit being placed
	/// moves in the player's direction and anything placed next to an exit moves against it.
	/// </summary>
	private bool IndentNeeded(EntityType type1, EntityType type2) {
		if (type1 == EntityType.TeleportExit) {
			sign = playerDirection;
			return true;
		}
		else if (type2 == EntityType.TeleportExit) {
			sign = - playerDirection;
			return true;
		}
		return false;
	}

	private void DefinePlayerDirection() {
		// Uses a default-constructed index. If that index is not valid, the direction falls back
		// to 1.
		var playerIndex = new ComponentManager<PlayerComponent>.Index();
		if (playerIndex.IsValid()){
			var playerEntity = mPlayerComponent.GetOwner(playerIndex);
			var playerPositionIndex = mPositionComponent.GetComponentIndex(playerEntity);
			// Mathf.Sign returns 1 for zero, so only a negative x scale gives -1.
			playerDirection = Mathf.Sign(mPositionComponent.mTransforms[playerPositionIndex.Id].localScale.x);
		} else {
			playerDirection = 1;
		}
	}
}
