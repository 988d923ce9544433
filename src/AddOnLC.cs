/*
 * Base class for add-ons: every virtual hook is empty, so a subclass overrides only the steps it
 * needs. SetDefaults hands its value back unchanged.
 */
using UnityEngine;
namespace LizardCustomizer;
#pragma warning disable CS0618

public class AddOnLC
{
    public virtual void Initialize()
    {
    }

    public virtual void InitializeAfterTabs()
    {
    }

    public virtual void InitializeAfterOthers()
    {
    }

    public virtual void ConfigOnChange()
    {

    }


    public virtual void Update(float dt)
    {

    }

    public virtual void Signal(OptionalUI.UItrigger trigger, string signal)
    {

    }

    public virtual void SaveToConfigged(string type)
    {
    }

    public virtual void LoadToConfig()
    {

    }

    public virtual void SetOtherDefaults(DataManager.LizardConfig config)
    {

    }

    public virtual int SetDefaults(int liz, string name, int value)
    {
        return value;
    }


    /// <summary>
    /// Reads the shared static instance on each access, so each add-on sees the same owner.
    /// </summary>
    public LizardCustomizerOI owner => LizardCustomizerOI.lizardCustomizerOI;

}
