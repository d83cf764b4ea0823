/*
 * Drives jump requests for computer-controlled entities from their grounded state. After landing,
 * the request is held off for mJumpDelayInterval seconds and then set again, so JumpSystem sees a
 * fresh press and the entity keeps jumping with a pause on the ground between jumps. While the
 * entity is airborne, the request stays set.
 */
using UnityEngine;
using RunAround.Utils;

public class NpcInputSystem : Processor {

	private NpcInputComponent mNpcInputComponent;
	private JumpComponent mJumpComponent;
	private PhysicsComponent mPhysicsComponent;
	
	public NpcInputSystem(Scene scene) {
		mNpcInputComponent = scene.GetComponent<NpcInputComponent>();
		mJumpComponent = scene.GetComponent<JumpComponent>();
		mPhysicsComponent = scene.GetComponent<PhysicsComponent>();
	}
	
	override public void RunFrame() {
		for (var mainIndex = new ComponentManager<NpcInputComponent>.Index(0); mainIndex < mNpcInputComponent.GetComponentCount(); ++mainIndex) {
			var entity = mNpcInputComponent.GetOwner(mainIndex);
			var complementaryIndex = mPhysicsComponent.GetComponentIndex(entity);
			
			var isGrounded = mPhysicsComponent.mIsGrounded[complementaryIndex.Id];
			var wasGrounded = mNpcInputComponent.mWasGrounded[mainIndex.Id];
			
			// The old value has already been saved in wasGrounded for the comparisons below.
			mNpcInputComponent.mWasGrounded[mainIndex.Id] = isGrounded;
			
			if (isGrounded && !wasGrounded) {
				mNpcInputComponent.mTimeSinceGrounding[mainIndex.Id] = 0;
			}

			var jumpIndex = mJumpComponent.GetComponentIndex(entity);

			mNpcInputComponent.mTimeSinceGrounding[mainIndex.Id] += Time.deltaTime;
			// Example with an interval of 0.5: on the landing frame the request is cleared. It
			// stays clear until the timer, which was reset to 0 on landing and grows by the frame
			// time, reaches 0.5. After that it is set again.
			if (isGrounded && (!wasGrounded || mNpcInputComponent.mTimeSinceGrounding[mainIndex.Id] < mNpcInputComponent.mJumpDelayInterval[mainIndex.Id])) {
				mJumpComponent.mJumpInfo[jumpIndex.Id] &= ~JumpInfo.IsRequested;
			}
			else {
				mJumpComponent.mJumpInfo[jumpIndex.Id] |= JumpInfo.IsRequested;
			}
		}
	}
}
