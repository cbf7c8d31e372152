/*
 * Serializable timer value kept between 0 and a non-negative target. The constructor and setters
 * take the target's absolute value and clamp the current time. IncreaseToTarget and DecreaseToZero
 * step by deltaTime, clamp at the end they move toward, and return true once it is reached.
 */
using UnityEngine;

[System.Serializable]
public struct YTimer {
	float currentTime;
	float targetTime;
	
	public YTimer (float targetTime = 0f, float currentTime = 0f) {
		this.targetTime = Mathf.Abs(targetTime);
		this.currentTime = Mathf.Clamp(currentTime, 0f, this.targetTime);
	}
	
	public float CurrentTime {
		get { return currentTime; }
		set {
			currentTime = Mathf.Clamp(value, 0f, targetTime);
		}
	}
	
	public float TargetTime {
		get { return targetTime; }
		set {
			targetTime = Mathf.Abs(value);
			currentTime = Mathf.Clamp(currentTime, 0f, targetTime);
		}
	}
	
	/// <summary>
	/// Fraction of the target: 0.5 of a target of 2 gives 0.25; a target of 0 divides by zero.
	/// </summary>
	public float Lerp {
		get { return CurrentTime / TargetTime; }
		set {
			CurrentTime = value * TargetTime;
		}
	}

	public bool IncreaseToTarget (float deltaTime) {
		currentTime += deltaTime;
		if (currentTime >= targetTime) {
			currentTime = targetTime;
			return true;
		}
		return false;
	}

	public bool DecreaseToZero (float deltaTime) {
		currentTime -= deltaTime;
		if (currentTime <= 0f) {
			currentTime = 0f;
			return true;
		}
		return false;
	}
}
