// Kinds the scripts of several games share. The numbers of CarColor and CarType are the ones CarPainting
// draws and indexes with: Random.Range(4, 9) gives Red..Purple, m_Colors[(int)color - 4] is their colour;
// Random.Range(0, 3) gives the three whole cars, index + 3 the four broken ones (InitBrokenCar takes type - 3).
public enum Behaviour
{
    stand,
    handWaveShort,
    run
}

public enum CarColor
{
    Red = 4,
    Yellow = 5,
    Green = 6,
    Orange = 7,
    Purple = 8,
    Grey = 9
}

public enum CarType
{
    miniCar,
    pickup,
    sedan,
    car1,
    car2,
    car3,
    car4
}

// In the order of the codes Workshop.Car.SetBrokenDetails takes (0 bottom .. 4 door).
public enum DetailType
{
    bottom,
    trunk,
    hood,
    roof,
    door
}
