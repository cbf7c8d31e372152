/*
 * Unit tests for the small helper types: YTimer clamping, YPool and YAutoRecyclePool reuse,
 * IDGenerator numbering, LambdaComparer and NumericComparer ordering, and AnimationEvents
 * subscriptions. Only the AnimationEvents test needs Engine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HelperTests
    {
        [Fact]
        public void TimersStayBetweenZeroAndTheirTarget()
        {
            // A negative target is stored as its absolute value, 3.
            var timer = new YTimer(-3f);
            Assert.Equal(3f, timer.TargetTime);
            Assert.Equal(0f, timer.CurrentTime);
            Assert.Equal(2f, new YTimer(-4f, 2f).CurrentTime);
            // A current time above the target is clamped, so 5 becomes 3.
            timer.CurrentTime = 5f;
            Assert.Equal(3f, timer.CurrentTime);
            // Decreasing 3 by 1 leaves 2 and returns false because zero was not reached; Lerp is
            // then 2/3.
            Assert.False(timer.DecreaseToZero(1f));
            Assert.Equal(2f / 3f, timer.Lerp, 4);
            timer.Lerp = 0.5f;
            Assert.Equal(1.5f, timer.CurrentTime);
            // 1.5 plus 2 overshoots, is clamped to 3 and returns true; lowering the target to 1
            // pulls CurrentTime down with it.
            Assert.True(timer.IncreaseToTarget(2f));
            Assert.Equal(3f, timer.CurrentTime);
            timer.TargetTime = 1f;
            Assert.Equal(1f, timer.CurrentTime);
            Assert.True(timer.DecreaseToZero(2f));
            Assert.Equal(0f, timer.CurrentTime);
        }

        [Fact]
        public void PoolsCountWhatIsOutAndGrowWhenEmpty()
        {
            // The initial size is 1, yet a second Get still returns a new list; AllRecycled holds
            // only once both lists are back, and the next Get returns first.
            var pool = new YPool<List<int>>(1);
            List<int> first = pool.Get();
            List<int> second = pool.Get();
            Assert.NotSame(first, second);
            pool.Recycle(first);
            Assert.False(pool.AllRecycled);
            pool.Recycle(second);
            Assert.True(pool.AllRecycled);
            Assert.Same(first, pool.Get());

            var autoPool = new YAutoRecyclePool<List<int>>(0);
            List<int> item = autoPool.Get();
            autoPool.Get();
            Assert.False(autoPool.AllRecycled);
            // RecycleAll takes back every item without naming them, and the first item handed out
            // is returned first.
            autoPool.RecycleAll();
            Assert.True(autoPool.AllRecycled);
            Assert.Same(item, autoPool.Get());
        }

        [Fact]
        public void IdsStartAtOneAndRecycledOnesComeFirst()
        {
            var ids = new IDGenerator();
            Assert.Equal(1, ids.Get());
            Assert.Equal(2, ids.Get());
            // A recycled ID is handed out before the counter continues at 3.
            ids.Recycle(1);
            Assert.Equal(1, ids.Get());
            Assert.Equal(3, ids.Get());
        }

        [Fact]
        public void ComparersUseTheirLambdasAndNaturalOrder()
        {
            // Equality by tens keeps the first of each group: 1 and 5 share group 0, and 12 and 19
            // share group 1, so the result is 1, 12.
            var byTens = new LambdaComparer<int>((a, b) => a / 10 == b / 10);
            Assert.Equal(new[] { 1, 12 }, new[] { 1, 5, 12, 19 }.Distinct(byTens));
            Assert.Throws<ArgumentNullException>(() => new LambdaComparer<int>(null));
            // A null second constructor argument also throws.
            Assert.Throws<ArgumentNullException>(() => new LambdaComparer<int>((a, b) => true, null));

            var names = new ArrayList { "stage10", "stage2", "Stage1" };
            // The numbers inside the names are compared by value, so stage2 precedes stage10; for
            // plain integers Compare(2, 1) gives -1.
            names.Sort(new NumericComparer());
            Assert.Equal(new object[] { "Stage1", "stage2", "stage10" }, names.ToArray());
            Assert.Equal(-1, new NumericComparer().Compare(2, 1));
        }

        [Fact]
        public void AnimationEventsCallTheirSubscribers()
        {
            Debug.Quiet = true;
            Engine.Reset();
            var events = new GameObject("Sprite", typeof(AnimationEvents)).GetComponent<AnimationEvents>();
            int calls = 0;
            Action dead = () => calls++;
            // Raising with no subscribers does nothing. The same delegate subscribed twice is
            // called twice, and two unsubscribes remove both.
            events.RaiseEvent(AnimationEventsKeys.Dead);
            events.Subscribe(AnimationEventsKeys.Dead, dead);
            events.Subscribe(AnimationEventsKeys.Dead, dead);
            events.RaiseEvent(AnimationEventsKeys.Dead);
            Assert.Equal(2, calls);
            events.Unsubscribe(AnimationEventsKeys.Dead, dead);
            events.Unsubscribe(AnimationEventsKeys.Dead, dead);
            events.RaiseEvent(AnimationEventsKeys.Dead);
            Assert.Equal(2, calls);
        }
    }
}
