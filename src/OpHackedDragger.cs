/*
 * Extends the options-menu integer dragger so that, while it is hovered in mouse mode and not
 * being dragged, the period key raises and the comma key lowers its value before the base dragger
 * update runs.
 */
using UnityEngine;
using OptionalUI;

namespace LizardCustomizer
{
    public class OpHackedDragger : OpDragger
    {
        public OpHackedDragger(Vector2 pos, string key, int defaultInt = 0) : base(pos, key, defaultInt) { }
        public OpHackedDragger(float posX, float posY, string key, int defaultInt = 0) : this(new Vector2(posX, posY), key, defaultInt) { }

        public override void Update(float dt)
        {
            if (!disabled)
            {
                if (held)
                {

                }
                else
                {
                    if (!held && menu.manager.menuesMouseMode && MouseOver)
                    {
                        // Holding M makes each keypress step by 10 instead of 1; for example, M
                        // plus period on a value of 5 gives 15.
                        int delta = Input.GetKey(KeyCode.M) ? 10 : 1;
                        if (Input.GetKeyDown(KeyCode.Period))
                        {
                            valueInt += delta;
                        }
                        if (Input.GetKeyDown(KeyCode.Comma))
                        {
                            valueInt -= delta;
                        }
                    }
                }
            }
            base.Update(dt);
        }
    }
}
