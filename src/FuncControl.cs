/*
 * Base for a UI feature. The constructor takes the view and data from the GameControll, and
 * subclasses set funcBtn and panel and implement enter, exit and click handling. OnUpdateFunc does
 * nothing unless overridden.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class FuncControl
{
    protected Button funcBtn;
    protected GameControll ctr;
    protected GameView view;
    protected GameDataBase data;

    protected Transform panel;

    public FuncControl(GameControll c)
    {
        ctr = c;
        view = ctr.view;
        data = ctr.data;
    }

    public abstract void OnEnterFunc();
    public abstract void OnExitFunc();
    public abstract void OnClickBtn();

    public  virtual void OnUpdateFunc()
    {
        
    }
}
