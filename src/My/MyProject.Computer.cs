/*
 * Exposes MyProject.Computer, creating a MyComputer on first access and returning that same
 * instance afterwards through ThreadSafeObjectProvider.
 */
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace My
{
	internal sealed partial class MyProject
	{
		static readonly ThreadSafeObjectProvider<MyComputer> m_ComputerObjectProvider = new ThreadSafeObjectProvider<MyComputer>();

		[HelpKeyword("My.Computer")]
		internal static MyComputer Computer
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return m_ComputerObjectProvider.GetInstance;
			}
		}
	}
}
