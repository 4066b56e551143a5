/// <summary>
/// Creates one shared T with new() on the first getInstance read, then reuses it.
/// </summary>
public abstract class Singleton<T> where T : class, new() {
	protected static T mInstance;
	protected Singleton() {
		mInstance = null;
	}
	public static T getInstance {
		get {
			if (mInstance == null) {
				mInstance = new T();
			}
			return mInstance;
		}
	}
}
