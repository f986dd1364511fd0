/*
 * The message box: shows a message with an OK button, or OK and Cancel. A click (or the right-click
 * cancel) pops the box first and then calls the callbacks of that button, which are cleared on use;
 * the _Int callbacks get the value given by SetIntPara.
 */
using UnityEngine;
using GameFramework;

/// <summary>
/// Each setter only stores a field, and begin reads those fields when the state starts, so the
/// style, message, button texts and callbacks must be set before the box is pushed; later changes
/// do not reach a box already shown. Button listeners are attached in begin and resume and detached
/// in end and suspend, so clicks are dropped while the state is suspended. All three ways of
/// closing go through Close, which takes the callbacks and the value before popping.
/// </summary>
public class OKCancelBoxState : EOA4ScenesState
{
    public delegate void OKCancelCallBack();
    public delegate void OKCancelCallBack_Int(int value);

    public OKCancelCallBack ClickButtonOK;
    public OKCancelCallBack ClickButtonCancel;
    public OKCancelCallBack_Int ClickButtonOK_Int;
    public OKCancelCallBack_Int ClickButtonCancel_Int;

    private UIOKCancelBox box;
    private BoxStyle boxStyle = BoxStyle.OK;
    private string displayMsg = string.Empty;
    private string okText = string.Empty;
    private string cancelText = string.Empty;
    private int intPara;

    public OKCancelBoxState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
    }

    public override void begin()
    {
        base.begin();
        box = gameApplication.guiManager.AddGUI<UIOKCancelBox>(typeof(UIOKCancelBox).Name);
        gameApplication.guiManager.Initialize();

        box.LabelMessage.text = displayMsg;
        box.LabelOK.text = okText;
        box.LabelCancel.text = cancelText;
        // Only the OK_Cancel style shows the Cancel button and its label, but the right-click
        // close still runs the Cancel callbacks in the OK style, through OnRightClose.
        bool showCancel = boxStyle == BoxStyle.OK_Cancel;
        box.ButtonCancel.gameObject.SetActive(showCancel);
        box.LabelCancel.gameObject.SetActive(showCancel);

        connect();
        box.Show();
    }

    public override void end()
    {
        disconnect();
        box.Hide();
    }

    public override void suspend()
    {
        disconnect();
    }

    public override void resume()
    {
        connect();
    }

    public void SetBoxType(BoxStyle style)
    {
        boxStyle = style;
    }

    public void SetDisplayMsg(string msg)
    {
        displayMsg = msg;
    }

    public void SetButtonOK(string text)
    {
        okText = text;
    }

    public void SetButtonCancel(string text)
    {
        cancelText = text;
    }

    public void SetIntPara(int value)
    {
        intPara = value;
    }

    public void ClearCallBack()
    {
        ClickButtonOK = null;
        ClickButtonCancel = null;
        ClickButtonOK_Int = null;
        ClickButtonCancel_Int = null;
    }

    private void connect()
    {
        UIEventListener.Get(box.ButtonOK.gameObject).onClick += OnClickOK;
        UIEventListener.Get(box.ButtonCancel.gameObject).onClick += OnClickCancel;
        box.onCloseButtonClick += OnRightClose;
    }

    private void disconnect()
    {
        UIEventListener.Get(box.ButtonOK.gameObject).onClick -= OnClickOK;
        UIEventListener.Get(box.ButtonCancel.gameObject).onClick -= OnClickCancel;
        box.onCloseButtonClick -= OnRightClose;
    }

    private void OnClickOK(GameObject go)
    {
        Close(ClickButtonOK, ClickButtonOK_Int);
    }

    private void OnClickCancel(GameObject go)
    {
        Close(ClickButtonCancel, ClickButtonCancel_Int);
    }

    private void OnRightClose()
    {
        if (isPlaying)
            OnClickCancel(null);
    }

    /// <summary>
    /// The callbacks come in as arguments, so ClearCallBack can empty the fields first without
    /// losing them. They run only after PopState, so a callback that sets up and pushes another box
    /// keeps its new callbacks instead of having them cleared here. intPara is copied first for the
    /// same reason.
    /// </summary>
    private void Close(OKCancelCallBack callBack, OKCancelCallBack_Int callBackInt)
    {
        int value = intPara;
        ClearCallBack();
        PopState();

        if (callBack != null)
            callBack();
        if (callBackInt != null)
            callBackInt(value);
    }
}
