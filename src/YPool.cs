/*
 * Object pool that counts outstanding items instead of tracking them: Get increments the count,
 * Recycle decrements it, and AllRecycled is true at zero. Each Get must be matched by exactly one
 * Recycle for that to hold.
 */
using System.Collections.Generic;

public class YPool <T> where T : new() {
	protected readonly Queue <T> pool;
	int parity;

	public YPool (int preAllocateCount) {
		pool = new Queue<T>(preAllocateCount);
		for (int i = 0; i < preAllocateCount; ++i) {
			T newObject = new T();
			pool.Enqueue(newObject);
		}
	}

	public bool AllRecycled { get { return parity == 0; } }

	public T Get () {
		parity++;
		if (pool.Count > 0) {
			return pool.Dequeue();
		} else {
			T newObject = new T();
			return newObject;
		}
	}

	public void Recycle (T item) {
		parity--;
		pool.Enqueue(item);
	}
}
