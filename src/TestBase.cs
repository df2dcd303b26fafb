/*
 * A generic wrapper around a 100-slot array with a bounds-checked indexer, a subclass that seals
 * its virtual method, and a caller that reads slot 0.
 */
using UnityEngine;

public class TestStuff {

    private void callTest() {
        TestBase<string> testBase = new TestBase<string>();

        Debug.Log(testBase[0]);
    }

}

public class TestClass : TestBase<string>, TestInterface {

    public void TestInterfaceMethod() {
    }

    public sealed override void baseMethod() {
        base.baseMethod();
    }
}

public class TestBase<T> {

    public TestBase(){
    }

    /// <summary>
    /// Fresh slots hold default(T), so testBase[0] logs null for string.
    /// </summary>
    private T[] arr = new T[100];

    public T this[int i] {
    get {
        return arr[i];
    }
    set {
        arr[i] = value;
    }
    }

    public virtual void baseMethod() {

    }

   
}
