/*
 * Declares search types: FindPlaces picks a scope, IFindOptions carries flags, and IFindProvider
 * runs find or replace with them.
 */
using System.Windows.Forms;

using com.bravoro.zendetro.controls.panels;

namespace com.bravoro.zendetro.controls.builder.panels
{
	public enum FindPlaces
	{
		CurrentDocument,
		Selection,
		AllOpen,
		ThisProject
	}
	public interface IFindOptions
	{
		bool MatchCase{get;}
		bool WholeWord{get;}
		bool SearchUp{get;}
		bool SelectionOnly{get;}
		FindPlaces FindPlace{get;}
		bool Replacing{get;}
		/// <summary>
		/// The only option with a setter; the rest are read-only.
		/// </summary>
		bool FindAll{get;set;}
	}

	internal interface IFindProvider
	{
		bool FindText(string text, IFindOptions opts);
		bool FindText(string text, string rep, IFindOptions opts, bool reset);
	}
}
