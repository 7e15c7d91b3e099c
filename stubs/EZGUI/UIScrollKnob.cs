// Stand-in for EZ GUI's UIScrollKnob (the knob button of a UISlider).
public class UIScrollKnob : UIButton
{
}
