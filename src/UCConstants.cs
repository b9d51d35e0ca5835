/// <summary>
/// Empty class with only a public constructor that does nothing.
/// </summary>
public class UCConstants {
    public UCConstants() {

	}
}
