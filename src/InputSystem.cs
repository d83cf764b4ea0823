/*
 * Copies the touch state into the jump request flag of every input-driven entity each frame,
 * setting IsRequested while touching and clearing it otherwise. JumpSystem compares this flag with
 * WasRequested to detect presses and releases.
 */
using UnityEngine;
using RunAround.Utils;

public class InputSystem : Processor {
		
	private InputComponent mInputComponent;
	private JumpComponent mJumpComponent;
	
	public InputSystem(Scene scene) {
		mInputComponent = scene.GetComponent<InputComponent>();
		mJumpComponent = scene.GetComponent<JumpComponent>();
	}
	
	override public void RunFrame() {
		for (var mainIndex = new ComponentManager<InputComponent>.Index(0); mainIndex < mInputComponent.GetComponentCount(); ++mainIndex) {
			var entity = mInputComponent.GetOwner(mainIndex);
			var complementaryIndex = mJumpComponent.GetComponentIndex(entity);
			
			if (InputManager.Instance.IsTouch()) {
				mJumpComponent.mJumpInfo[complementaryIndex.Id] |= JumpInfo.IsRequested;
			}
			else {
				mJumpComponent.mJumpInfo[complementaryIndex.Id] &= ~JumpInfo.IsRequested;
			}
		}
	}
}
