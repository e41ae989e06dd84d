/*
 * Hands out one instance of T for each context, with the instance held in a ContextValue. The
 * instance is created on the first read, and later reads in the same context get that same object
 * back.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using My;

namespace My
{
	internal sealed partial class MyProject
	{
		[ComVisible(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal sealed class ThreadSafeObjectProvider<T> where T : new()
		{
			private readonly Microsoft.VisualBasic.MyServices.Internal.ContextValue<T> m_Context;

			internal T GetInstance
			{
				[DebuggerHidden]
				get
				{
					T instance = this.m_Context.Value;
                    // On the first read the stored value is null, so a T is built through its
                    // parameterless constructor and stored for the reads that follow.
                    if (instance == null)
					{
						instance = Activator.CreateInstance<T>();
						this.m_Context.Value = instance;
					}
					return instance;
				}
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			[DebuggerHidden]
			public ThreadSafeObjectProvider()
			{				
				this.m_Context = new Microsoft.VisualBasic.MyServices.Internal.ContextValue<T>();
			}
		}
	}
}
