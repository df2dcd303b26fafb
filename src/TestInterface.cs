/// <summary>
/// A contract with exactly one method, taking nothing and returning nothing.
/// </summary>
public interface TestInterface
{
	void TestInterfaceMethod();
}
