/*
 * Callback shapes for submitting a basket order, for adding, removing or clearing events, and for
 * reporting added and removed account groups.
 */
using System.Collections.Generic;

namespace com.bravoro.zendetro.cache
{
	public delegate void SubmitDelegate(BasketOrder order);
	public delegate void AddEventHandler(Event ev);
	public delegate void RemoveEventHandler(string id);
	public delegate void ClearEventsHandler();
	public delegate void UpdateAccountGroupsHandler(List<string> addedGroups, List<string> removedGroups);
}
