/*
 * Keeps the player's animator in step with gameplay. Each frame it fires Grounded or Jump from the
 * physics grounded flag. On events, it picks a random celebration or death animation. The
 * level-complete and kill handlers are subscribed in the constructor through LevelProgress and
 * KillSystem.
 */
using System;
using UnityEngine;

public class PlayerAnimationSystem : Processor {

	private PlayerAnimationComponent mPlayerAnimationComponent;
	private PhysicsComponent mPhysicsComponent;
	private PlayerComponent mPlayerComponent;
	private KillSystem mKillSystem;

	public PlayerAnimationSystem(Scene scene) {
		mPlayerAnimationComponent = scene.GetComponent<PlayerAnimationComponent>();
		mPhysicsComponent = scene.GetComponent<PhysicsComponent>();
		mPlayerComponent = scene.GetComponent<PlayerComponent>();

		var levelProgress = scene.GetObject<LevelProgress>();
		levelProgress.OnComplete += OnLevelComplete;

		var killSystem = scene.GetSystem<KillSystem>();
		killSystem.OnPlayerKilled += OnPlayerKilled;
	}
	
	override public void RunFrame() {
		for (var mainIndex = new ComponentManager<PlayerAnimationComponent>.Index(0); mainIndex < mPlayerAnimationComponent.GetComponentCount(); ++mainIndex) {
			var entity = mPlayerAnimationComponent.GetOwner(mainIndex);
			var complementaryIndex = mPhysicsComponent.GetComponentIndex(entity);
			var animator = mPlayerAnimationComponent.mAnimators[mainIndex.Id];

			if (!animator.isActiveAndEnabled) {
				continue;
			}

			// Triggers are set every frame, not only when the grounded state changes.
			if (mPhysicsComponent.mIsGrounded[complementaryIndex.Id] == true) {
				animator.SetTrigger("Grounded");
			} else {
				animator.SetTrigger("Jump");
			}
		}
	}

	private void OnLevelComplete() {
		// Without a player there is nothing to animate. Otherwise, only the first player is
		// celebrated.
		if (mPlayerComponent.GetComponentCount().Id == 0) {
			return;
		}
		// Int Random.Range excludes its upper bound, so this picks 0–7. The animator receives 1–8,
		// and the same value indexes LevelWin, which needs at least 8 clips.
		var levelCompletedIndex = UnityEngine.Random.Range(0,8);
		var playerEntity = mPlayerComponent.GetOwner(new ComponentManager<PlayerComponent>.Index(0));
		var playerAnimationIndex = mPlayerAnimationComponent.GetComponentIndex(playerEntity);
		var playerAnimator = mPlayerAnimationComponent.mAnimators[playerAnimationIndex.Id];
		playerAnimator.SetInteger("LevelCompleted", levelCompletedIndex + 1);
		AudioPlayer.Instance.PlayMusic(AudioClips.Instance.WinMusic, PlayMode.Once);
		AudioPlayer.Instance.PlaySound(AudioClips.Instance.LevelWin[levelCompletedIndex]);
	}

	private void OnPlayerKilled (PlayerDeathInfo playerDeathInfo) {
		var playerAnimationIndex = mPlayerAnimationComponent.GetComponentIndex(playerDeathInfo.playerEntity);
		var playerAnimator = mPlayerAnimationComponent.mAnimators[playerAnimationIndex.Id];
		// The upper bound 20 is excluded, so the Death parameter is 1–19.
		playerAnimator.SetInteger("Death", UnityEngine.Random.Range(1, 20));
	}
}
