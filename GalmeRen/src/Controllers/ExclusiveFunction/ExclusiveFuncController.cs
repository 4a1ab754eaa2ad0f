/*
 * Keeps one ParallelActionDispatcher per DispatchType value, created lazily on the first GetInst
 * call. All the dispatchers share one CancellationTokenSource, so cancelling it stops every
 * dispatch loop together. Initialize may supply a task that yields the parallelism; it takes
 * effect only if called before the first GetInst, otherwise 3 is used. Reset cancels, waits for
 * all loops to end, then builds a fresh set.
 */
using GalmeRen.Core.Utils;
using Microsoft.Win32;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace GalmeRen.Controllers.ExclusiveFunction
{
	internal class ParallelActionDispatcherSingleton
	{
		private static readonly object syncObject = new object();
		private static Task<int>? GetMultiplicity = null;
		private static CancellationTokenSource? cts = null;


		private static ParallelActionDispatcher[]? dispatcherArray = null;
		public static ParallelActionDispatcher GetInst(DispatchType dispatchType)
		{
			lock (syncObject)
			{
				if (dispatcherArray == null)
				{
					CreateNewInstanceLoop();
				}
				// The enum value is used directly as the array index, so DispatchType values must
				// run from 0 to count−1.
				return dispatcherArray![(int)dispatchType];
			}
		}

		[MemberNotNull(nameof(dispatcherArray))]
		[MemberNotNull(nameof(cts))]
		private static void CreateNewInstanceLoop()
		{
			lock (syncObject)
			{
				int multiplicity;
				if (GetMultiplicity != null)
				{
					// Blocks until the supplied task yields the parallelism.
					multiplicity = GetMultiplicity.GetAwaiter().GetResult();
				}
				else
				{
					multiplicity = 3;
				}

				var dispatchTypeCount = Enum.GetValues(typeof(DispatchType)).Length;

				dispatcherArray = new ParallelActionDispatcher[dispatchTypeCount];
				cts = new CancellationTokenSource();

				for (int i = 0; i < dispatchTypeCount; i++)
				{
					dispatcherArray[i] = new ParallelActionDispatcher(multiplicity, cts);
					dispatcherArray[i].BeginExecLoop();
				}
			}
		}

		public static void Initialize(Task<int> getMultiplicity)
		{
			lock (syncObject)
			{
				// Only the first supplied task is kept; later calls change nothing.
				if (GetMultiplicity != null)
				{
					return;
				}

				GetMultiplicity = getMultiplicity;
			}
		}

		public static void Cancel()
		{
			try
			{
				Task[] tasks;
				lock (syncObject)
				{
					if (dispatcherArray == null || cts == null)
					{
						return;
					}
					cts.Cancel();
					tasks = dispatcherArray.Select(item => item.DispatchLoopTask).ToArray();
				}

				// Waits outside the lock, so GetInst callers are not held up while the loops wind
				// down.
				Task.WhenAll(tasks).GetAwaiter().GetResult();
				cts.Dispose();
				cts = null;
			}
			catch
			{
				// Cancel()が呼ばれる前に、Task.WhenAll(tasks).Wait()の中のタスクがキャンセルされていた場合は握りつぶす。
				return;
			}
		}

		public static void Reset()
		{
			Cancel();
			CreateNewInstanceLoop();
		}

	}
}
