/// <summary>
/// Names task kinds numbered 0 to 9 in order; the default value is Eat, not None.
/// </summary>
public enum TaskType
{
    Eat         ,//0
    KillPeacefulAnimal,//1
    KillPredator,//2
    KillBoss    ,//3
    FindFemale  ,//4
    MoveFemaleToHome,//5
    MakeAChild  ,//6
    GrowAChild  //7
    ,GetChildToAGroup   //8
    ,None       //9
}
