// Stand-in for the sci-fi city package's generator: a random layout for the grid size, and the
// settings its demo steps through.
using UnityEngine;

public enum SizeTypes
{
    Small,
    Medium,
    Large
}

public enum DemoModeTypes
{
    GroundCityMode,
    SpaceCityMode
}

public class RandomCityGenerator : MonoBehaviour
{
    public SizeTypes CurrentSize = SizeTypes.Small;
    public DemoModeTypes CurrentEnvironment = DemoModeTypes.GroundCityMode;
    public int CurrentCityColor;
    public int CurrentLayoutGridSize = 3;
    public string CityLayoutString = string.Empty;

    private const int k_colours = 4;
    private const int k_minGrid = 3;
    private const int k_maxGrid = 6;
    private const string k_blocks = "#=+o";

    /// <summary>One row a line, one block character a cell.</summary>
    public void GenerateRandomCity()
    {
        System.Text.StringBuilder layout = new System.Text.StringBuilder();
        for (int row = 0; row < CurrentLayoutGridSize; row++)
        {
            for (int col = 0; col < CurrentLayoutGridSize; col++) layout.Append(k_blocks[Random.Range(0, k_blocks.Length)]);
            layout.Append('\n');
        }
        CityLayoutString = layout.ToString();
    }

    public void CycleCityColor()
    {
        CurrentCityColor = (CurrentCityColor + 1) % k_colours;
    }

    public void ChangeSize()
    {
        CurrentSize = (SizeTypes)(((int)CurrentSize + 1) % 3);
    }

    public void ChangeEnvironment()
    {
        CurrentEnvironment = CurrentEnvironment == DemoModeTypes.GroundCityMode ? DemoModeTypes.SpaceCityMode : DemoModeTypes.GroundCityMode;
    }

    public void CycleSquareDimensions()
    {
        CurrentLayoutGridSize = CurrentLayoutGridSize >= k_maxGrid ? k_minGrid : CurrentLayoutGridSize + 1;
        GenerateRandomCity();
    }
}
