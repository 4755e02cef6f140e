/// <summary>
/// A load that may finish later: LoadingRequest is the one implementation.
/// </summary>
public abstract class IAsyncRequest
{
    public abstract bool IsDone();

    public abstract float Progress();

    public abstract T GetData<T>() where T : class;
}
