using UnityEngine;
using RunAround.Utils;
using System;

[Flags]
public enum JumpInfo {
	IsRequested					= 1 << 0,
	IsAllowed					= 1 << 1,
	WasRequested				= 1 << 2,
	Nothing						= 0
}

public class JumpSystem : Processor {
	
	private JumpComponent mJumpComponent;
	private PhysicsComponent mPhysicsComponent;
	public event Action<Entity> OnJump;
	public event Action<Entity> OnGrounded;

	public JumpSystem(Scene scene) {
		mJumpComponent = scene.GetComponent<JumpComponent>();
		mPhysicsComponent = scene.GetComponent<PhysicsComponent>();
	}

	override public void RunFrame() {
		for (var mainIndex = new ComponentManager<JumpComponent>.Index(0); mainIndex < mJumpComponent.GetComponentCount(); ++mainIndex) {
			var entity = mJumpComponent.GetOwner(mainIndex);
			var complementaryIndex = mPhysicsComponent.GetComponentIndex(entity);
			
			var isRequested = (mJumpComponent.mJumpInfo[mainIndex.Id] & JumpInfo.IsRequested) != 0;
			var isAllowed = (mJumpComponent.mJumpInfo[mainIndex.Id] & JumpInfo.IsAllowed) != 0;
			var wasRequested = (mJumpComponent.mJumpInfo[mainIndex.Id] & JumpInfo.WasRequested) != 0;

			// A jump starts only on the frame the request first appears, so holding the button
			// does not jump again after landing.
			if (!wasRequested && isRequested) {
				if (isAllowed) {
					//A jump always sets your vertical velocity upwards with a jump velocity.
					mPhysicsComponent.mVerticalVelocities[complementaryIndex.Id] = -mJumpComponent.mJumpVelocity[mainIndex.Id];
					// Clearing IsAllowed stops a second jump in the air. It is set again only when
					// the entity is grounded and not moving upward.
					mJumpComponent.mJumpInfo[mainIndex.Id] &= ~JumpInfo.IsAllowed;
					
					if(OnJump != null){
						OnJump(entity);
					}
				}
			}

			// Releasing early limits upward speed to the termination velocity, which makes short
			// taps give short jumps. Negative values mean upward.
			if (wasRequested && !isRequested) {
				//If you release the button you are terminating your jump and setting
				//your vertical velocity to a fixed maximum upwards.
				var verticalVelocity = mPhysicsComponent.mVerticalVelocities[complementaryIndex.Id];
				mPhysicsComponent.mVerticalVelocities[complementaryIndex.Id] = Mathf.Max(verticalVelocity, -mJumpComponent.mJumpTerminationVelocity[mainIndex.Id]);
			}
			
			//You are allowed to start the jump when the vertical velocity is positive and you are on the ground.
			if (mPhysicsComponent.mVerticalVelocities[complementaryIndex.Id] >= 0 && mPhysicsComponent.mIsGrounded[complementaryIndex.Id]) {
				
				// IsAllowed is still clear from the jump, so OnGrounded fires once per landing
				// rather than on every grounded frame.
				if(isAllowed == false){
					if(OnGrounded != null){
						OnGrounded(entity);
					}
				}
				
				mJumpComponent.mJumpInfo[mainIndex.Id] |= JumpInfo.IsAllowed;
			}
			
			// This must run last, so that the checks above compare against the previous frame's
			// request.
			if (isRequested) {
				mJumpComponent.mJumpInfo[mainIndex.Id] |= JumpInfo.WasRequested;
			}
			else {
				mJumpComponent.mJumpInfo[mainIndex.Id] &= ~JumpInfo.WasRequested;
			}
		}
	}
}
