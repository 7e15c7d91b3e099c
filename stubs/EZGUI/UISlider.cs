// Stand-in for EZ GUI's UISlider (its knob is the child object "<name> - Knob").
public class UISlider : AutoSpriteControlBase
{
}
