// Stand-in for the Unity engine: coroutines (Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;

		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		private readonly MonoBehaviour mOwner;
		private readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		private readonly IEnumerator mRoutine;
		private object mWait;
		private float mResumeTime;
		private int mYieldFrame;
		internal bool mDone;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			mOwner = owner;
			mRoutine = routine;
			mStack.Push(routine);
			EngineLoop.smCoroutines.Add(this);
		}

		internal bool Runs(IEnumerator routine) { return mRoutine == routine; }

		internal void Stop()
		{
			mDone = true;
			mOwner.mCoroutines.Remove(this);
		}

		/// <summary>True when the coroutine may go on in the given phase (after Update, or at the end of the frame).</summary>
		internal bool IsDue(bool endOfFrame)
		{
			if (mDone)
			{
				return false;
			}
			if (mWait is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (mWait is Coroutine child)
			{
				return child.mDone;
			}
			if (endOfFrame || Time.frameCount <= mYieldFrame)
			{
				return false;
			}
			return !(mWait is WaitForSeconds) || Time.time + 1e-4f >= mResumeTime;
		}

		/// <summary>Runs the coroutine to its next yield.</summary>
		internal void Step()
		{
			while (!mDone)
			{
				IEnumerator top = mStack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (mDone)
				{
					return;
				}
				if (!more)
				{
					mStack.Pop();
					if (mStack.Count == 0)
					{
						Stop();
						// A parent that yielded this coroutine goes on at once, as in Unity.
						foreach (Coroutine parent in EngineLoop.smCoroutines.ToArray())
						{
							if (parent.mWait == this && !parent.mDone)
							{
								parent.Step();
							}
						}
						return;
					}
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					mStack.Push(nested);
					continue;
				}
				mWait = top.Current;
				mYieldFrame = Time.frameCount;
				if (mWait is WaitForSeconds wait)
				{
					mResumeTime = Time.time + wait.mSeconds;
				}
				return;
			}
		}
	}
}
