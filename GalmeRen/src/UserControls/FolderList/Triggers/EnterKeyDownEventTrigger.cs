/*
 * Behavior trigger that listens to KeyDown and runs its attached actions only when the pressed key
 * is Enter.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows.Input;

namespace GalmeRen.UserControls.FolderList.Triggers
{
    /// <summary>
    /// Enterキーが押されたときにトリガーを発行する
    /// </summary>
    public class EnterKeyDownEventTrigger : EventTrigger
    {
        #region Constructors

        /// <summary>
        /// Hands the event name "KeyDown" to the base EventTrigger, which subscribes to it on the
        /// attached element.
        /// </summary>
        public EnterKeyDownEventTrigger() : base("KeyDown") { }

        #endregion

        /// <summary>
        /// イベント時に呼び出し
        /// </summary>
        /// <param name="eventArgs"></param>
        protected override void OnEvent(EventArgs eventArgs)
        {          
            // Any other key, or arguments that are not KeyEventArgs, fall through and no action
            // runs.
            if (eventArgs is KeyEventArgs { Key: Key.Enter })
            {
                //エンターキーのときはイベントを継続させる
                InvokeActions(eventArgs);
            }
        }
    }
}
