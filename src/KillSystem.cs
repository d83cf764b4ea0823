/*
 * Checks each player's current contacts for an entity with a kill component and reports the first
 * one found through OnPlayerKilled. The report carries the player, the obstacle, the obstacle's
 * type and an optional index. Scanning stops for the whole frame after the first lethal contact,
 * even when no handler is subscribed.
 */
using System;
using UnityEngine;

/// <summary>
/// Payload for OnPlayerKilled. obstacleIndex is -1 when the obstacle has no index component.
/// </summary>
public struct PlayerDeathInfo {
	public Entity playerEntity;
	public Entity obstacleEntity;
	public EntityType obstacleType;
	public int obstacleIndex;
}

public class KillSystem : Processor {

	private PlayerComponent mPlayerComponent;
	private KillComponent mKillComponent;
	private ColliderComponent mColliderComponent;
	private IndexComponent mIndexComponent;

	public event Action<PlayerDeathInfo> OnPlayerKilled;

	public KillSystem(Scene scene) {
		mPlayerComponent = scene.GetComponent<PlayerComponent>();
		mKillComponent = scene.GetComponent<KillComponent>();
		mColliderComponent = scene.GetComponent<ColliderComponent>();
		mIndexComponent = scene.GetComponent<IndexComponent>();
	}
	
	override public void RunFrame() {
		for (var mainIndex = new ComponentManager<PlayerComponent>.Index(0); mainIndex < mPlayerComponent.GetComponentCount(); ++mainIndex) {
			var playerEntity = mPlayerComponent.GetOwner(mainIndex);
			var complementaryIndex = mColliderComponent.GetComponentIndex(playerEntity);

			// Contacts are keyed by the touched entity.
			foreach (var contactData in mColliderComponent.mContacts[complementaryIndex.Id]) {
				var obstacleEntity = contactData.Key;
				// The lookup is optional because a contact can be with an entity that has no kill
				// component, and such contacts are skipped.
				var killIndex = mKillComponent.GetComponentIndexOptional(obstacleEntity);
				if (!killIndex.IsValid()){
					continue;
				}

				if (OnPlayerKilled != null) {
					var playerDeathInfo = new PlayerDeathInfo {
						playerEntity = playerEntity, 
						obstacleEntity = obstacleEntity,
						obstacleType = mKillComponent.mEntityTypes[killIndex.Id],
						obstacleIndex = GetObstacleIndex(obstacleEntity)
					};
					OnPlayerKilled(playerDeathInfo);
				}

				//Bail out if we were able to kill the player; it will be dead anyways.
				return;
			}
		}
	}

	private int GetObstacleIndex(Entity obstacleEntity) {
		var obstacleIndexIndex = mIndexComponent.GetComponentIndexOptional(obstacleEntity);
		if (obstacleIndexIndex.IsValid()) {
			return mIndexComponent.mIndices[obstacleIndexIndex.Id];
		}
		else {
			return -1;
		}
	}
}
