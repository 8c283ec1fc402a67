using UnityEngine;
using Xunit;

public class EngineTests : GameTest
{
    [Fact]
    public void CandyFallsLandsAndSnapsIntoBottomRow()
    {
        EngineHost.RegisterScene("Drop", () =>
        {
            GameObject floor = new GameObject("Floor");
            floor.transform.position = new Vector3(0, -2.833f - 0.22375f - 0.5f, 0);
            floor.AddComponent<BoxCollider>().size = new Vector3(6, 1, 1);
            GameObject prefab = new GameObject("Orange");
            prefab.AddComponent<Rigidbody>();
            prefab.AddComponent<BoxCollider>().size = new Vector3(0.48f, 0.4475f, 1);
            prefab.AddComponent<CandiesScript>();
            Object.Instantiate(EngineHost.Prefab(prefab), new Vector3(0.25f, 2f, 0), Quaternion.identity);
        });
        EngineHost.LoadScene("Drop");
        for (int i = 0; i < 500; i++) EngineHost.Frame();

        GameObject candy = Controller.gridPos[5];
        Assert.NotNull(candy);
        Assert.Equal("Orange(Clone)", candy.name);
        Assert.Equal(-2.833f, candy.transform.position.y, 3);
        Assert.True(candy.GetComponent<Rigidbody>().isKinematic);
    }
}
