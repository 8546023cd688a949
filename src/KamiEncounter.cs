/// <summary>
/// Kami fights by their index in KamiFightLoader.kamiSceneNameArray, which follows
/// DataSingleton.Kami's order.
/// </summary>
public enum KamiEncounter
{
    Jade = (int)DataSingleton.Kami.JADE
}
