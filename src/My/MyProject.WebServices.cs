/*
 * Exposes MyProject.WebServices as a MyWebServices instance that the provider creates on first
 * read.
 */
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace My
{
	internal sealed partial class MyProject
	{
		static readonly ThreadSafeObjectProvider<MyWebServices> m_MyWebServicesObjectProvider;

		[HelpKeyword("My.WebServices")]
		internal static MyWebServices WebServices
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				return m_MyWebServicesObjectProvider.GetInstance;
			}
		}

		/// <summary>
		/// Runs once before MyProject is first used, so the provider is in place before any read of
		/// WebServices.
		/// </summary>
		static MyProject()
		{
			m_MyWebServicesObjectProvider = new ThreadSafeObjectProvider<MyWebServices>();
		}
	}
}
