/*
 * Exposes MyProject.Application, whose MyApplication instance is created on first access and then
 * reused through the partial class's ThreadSafeObjectProvider.
 */
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace My
{
	internal sealed partial class MyProject
	{
		static readonly ThreadSafeObjectProvider<MyApplication> m_AppObjectProvider = new ThreadSafeObjectProvider<MyApplication>();

		[HelpKeyword("My.Application")]
		internal static MyApplication Application
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return m_AppObjectProvider.GetInstance;
			}
		}
	}
}
