/*
 * Keeps a stack of game states whose top entry is the current state, and raises OnStateChanged
 * with that top after each change. SetState replaces the top in place and does nothing if the
 * state is unchanged. PushState and PopState add and remove layers, and ResetToState clears the
 * stack and pushes a single state.
 */
using System;
using System.Collections.Generic;

public static class GameStateManager
{
  public static event Action<GameState> OnStateChanged;


  public static void ResetToState(GameState state)
  {
    // Clearing raises no event; only the push does, so listeners see one change.
    ClearStateStack();
    PushState(state);
  }


  public static void SetState(GameState state)
  {
    // Requires a non-empty stack. Called before any push, reading index -1 throws.
    if (GetTopLevelState() == state)
    {
      return;
    }

    mStateStack[mStateStack.Count - 1] = state;

    NotifyStateChanged();
  }


  public static void PushState(GameState state)
  {
    mStateStack.Add(state);

    NotifyStateChanged();
  }


  public static void PopState()
  {
    mStateStack.RemoveAt(mStateStack.Count - 1);

    NotifyStateChanged();
  }


  private static void ClearStateStack()
  {
    mStateStack.Clear();
  }


  private static GameState GetTopLevelState()
  {
    return mStateStack[mStateStack.Count - 1];
  }


  private static void NotifyStateChanged()
  {
    if (OnStateChanged != null)
    {
      OnStateChanged(GetTopLevelState());
    }
  }


  private static List<GameState> mStateStack = new List<GameState>();
}
