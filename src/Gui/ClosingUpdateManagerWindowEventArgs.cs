namespace CaltaTor.MicomTool.Update.Gui
{
    using System;
    using System.Drawing;

    /// <summary>
    /// <see cref="EventArgs"/> 型の派生クラスです。
    /// <para>Updater が終了する際のウインドウの情報を格納します。</para>
    /// </summary>
    public class ClosingUpdateManagerWindowEventArgs : EventArgs
    {
        /// <summary>
        /// ウインドウのサイズです。
        /// </summary>
        private readonly Size windowSize;

        /// <summary>
        /// <see cref="ClosingUpdateManagerWindowEventArgs"/> の新しいインスタンスを初期化します。
        /// </summary>
        public ClosingUpdateManagerWindowEventArgs()
            : base()
        {
            // Without a size given, the reported size is 0 by 0.
            this.windowSize = new Size();
        }

        /// <summary>
        /// ウインドウのサイズを指定し
        /// <see cref="ClosingUpdateManagerWindowEventArgs"/> の新しいインスタンスを初期化します。 
        /// </summary>
        /// <param name="windowSize">ウインドウのサイズ。</param>
        public ClosingUpdateManagerWindowEventArgs(Size windowSize)
        {
            // Size is a value type, so the stored size cannot change after construction.
            this.windowSize = windowSize;
        }
        
        /// <summary>
        /// ウインドウのサイズを取得します。
        /// </summary>
        public Size WindowSize
        {
            get { return this.windowSize; }
        }
    }
}
