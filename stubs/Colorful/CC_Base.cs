// Stand-in for the Colorful plug-in's camera effects: plain components that keep their settings
// (no image is processed).
using UnityEngine;

public class CC_Base : MonoBehaviour
{
}

public class CC_AnalogTV : CC_Base
{
}

public class CC_Pixelate : CC_Base
{
}

public class CC_RGBSplit : CC_Base
{
    public float amount;
}

public class CC_Threshold : CC_Base
{
}
