/*
 * Exposes the Visual Basic User object as MyProject.User, created on first access and then reused
 * through ThreadSafeObjectProvider.
 */
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.ApplicationServices;

namespace My
{
	internal sealed partial class MyProject
	{
		static readonly ThreadSafeObjectProvider<User> m_UserObjectProvider = new ThreadSafeObjectProvider<User>();

		[HelpKeyword("My.User")]
		internal static User User
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return m_UserObjectProvider.GetInstance;
			}
		}
	}
}
