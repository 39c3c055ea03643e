// Stand-in for the service plugins' event object (CEvent): plain, a name, its data and the dispatcher.
public class CEvent {
	public string name;
	public object data;
	public EventDispatcher dispatcher;

	public CEvent (string name, object data, EventDispatcher dispatcher) {
		this.name = name;
		this.data = data;
		this.dispatcher = dispatcher;
	}
}
