/*
 * Enqueues state on save and dequeues it in the same order on load.
 */
using System.Collections.Generic;

public interface SaveLoadHandler
{
	void OnSave(Queue<object> data);
	void OnLoad(Queue<object> data);
	string HandlerID();
}
