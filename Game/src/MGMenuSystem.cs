/// <summary>
/// Sets instance before base init, so code that base init reaches can already use it.
/// </summary>
public class MGMenuSystem : MGCoreSystem
{
	public static MGMenuSystem instance;

	public override void init()
	{
		instance = this;
		base.init();
	}
}
