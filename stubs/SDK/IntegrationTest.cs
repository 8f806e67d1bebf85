// Stand-in for Unity Test Tools' IntegrationTest: Pass and Fail are printed to the log.
using UnityEngine;

public static class IntegrationTest
{
    public static void Pass()
    {
        Debug.Log("IntegrationTest: PASS");
    }

    public static void Fail(string reason)
    {
        Debug.Log("IntegrationTest: FAIL " + reason);
    }
}
