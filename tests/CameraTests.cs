using UnityEngine;
using Xunit;

// The tests share the static Unity world, so they run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CameraTests
{
    [Fact]
    public void QAndETurnAtMostFiveDegreesAndADMoveAtMostTheRangeAtZMinusFive()
    {
        EngineHost.RegisterScene("Camera", () =>
        {
            GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0, 1, -5);
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraController>();
        });
        EngineHost.Start("Camera");
        Transform camera = Camera.main.transform;

        Hold(KeyCode.Q, 0.1f);
        Assert.Equal(358f, camera.rotation.eulerAngles.y, 2);
        Hold(KeyCode.Q, 1f);
        Assert.Equal(355f, camera.rotation.eulerAngles.y, 2);
        Hold(KeyCode.E, 1f);
        Assert.Equal(5f, camera.rotation.eulerAngles.y, 2);
        Hold(KeyCode.A, 2f);
        Assert.Equal(-1.75f, camera.position.x, 4);
        Hold(KeyCode.D, 2f);
        Assert.Equal(1.75f, camera.position.x, 4);
        Assert.Equal(-5f, camera.position.z, 4);
    }

    private static void Hold(KeyCode key, float seconds)
    {
        for (int frame = 0; frame < seconds * 50; frame++)
        {
            EngineHost.SetInput(new[] { key }, false, Vector3.zero);
            EngineHost.Frame(0.02f);
        }
    }
}
