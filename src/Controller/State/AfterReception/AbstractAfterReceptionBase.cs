/*
 * Shared transitions for controller states reached once received update entities exist. Each
 * handler replaces context.State with the next state object and then asks the static base helpers
 * or the GUI to show the matching page. The move to download-and-install is gated: when
 * ReceivedEntities reports unselected dependent entities, a confirmation prompt lists their
 * titles. Only if the user agrees are those entities selected and the transition made.
 * Download-only builds its catalog from the selected entities and passes it, with the received
 * categories, straight to the GUI.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Messaging;
using CaltaTor.MicomTool.Update.Entity;

namespace CaltaTor.MicomTool.Update.Controller.State.AfterReception
{
    /// <summary>
    /// <see cref="IUpdateControllerContext.ReceivedEntities">ReceivedEntites</see>が存在している状態を示す
    /// 抽象クラス
    /// </summary>
    public abstract class AbstractAfterReceptionBase : AbstractUpdateControllerStateBase
    {
        #region メソッド

        /// <summary>
        /// <see cref="GuiController">GUI</see>を実行してフィルタリング結果を表示中の
        /// 状態への遷移・実行を行います
        /// </summary>
        /// <param name="context">
        /// <see cref="IUpdateControllerContext" />
        /// オブジェクト
        /// </param>
        /// <param name="filterName">フィルタの名前</param> 
        internal override void HandleShowingUpdateSelection(IUpdateControllerContext context, string filterName)
        {
            // The new state is set before the filter is applied and the page is shown, so the
            // context already reports ConfirmingReceivedUpdates while SetFilter and
            // ShowUpdateSelection run.
            context.State = new ConfirmingReceivedUpdates();
            AbstractUpdateControllerStateBase.SetFilter(context, filterName);
            AbstractUpdateControllerStateBase.ShowUpdateSelection(context);
        }

        /// <summary>
        /// <see cref="GuiController">GUI</see>のダウンロードとインストールのための
        /// ページの表示を開始し、ダウンロードとインストールが選択可能な状態への
        /// 遷移を行います。
        /// </summary>
        /// <param name="context"><see cref="IUpdateControllerContext" />オブジェクト</param>
        internal override void HandleShowingDownloadAndInstall(IUpdateControllerContext context)
        {
            // Stays false when the user declines the prompt, and then the state is left unchanged
            // and nothing is shown.
            Boolean succeeded = false;
            Collection<UpdateEntity> unselectedDependents
                = context.ReceivedEntities.UnselectedDependentEntities;

            // 選択されていない依存先のアップデートがない場合
            if (unselectedDependents.Count == 0)
            {
                succeeded = true;
            }
            else
            {
                // Each title is wrapped in double quotes on its own line. For example, titles A
                // and B give "A" newline "B" newline, which becomes the argument of the message
                // body.
                StringBuilder builder = new StringBuilder();
                foreach (UpdateEntity entity in unselectedDependents)
                {
                    builder.Append("\"");
                    builder.Append(entity.Title);
                    builder.Append("\"");
                    builder.Append(Environment.NewLine);
                }

                String message = LibraryMessage.GetMessageBody(
                    LibraryMessageNumbers.SelectionConfirmSelectDependentUpdates,
                    builder.ToString());

                String title = LibraryMessage.GetMessageTitle(
                    LibraryMessageNumbers.SelectionConfirmSelectDependentUpdates);

                // The third argument is passed as true. Only a true return selects the dependents
                // and lets the transition go ahead.
                if (GuiController.RequestAgreement(message, title, true))
                {
                    foreach (UpdateEntity entity in unselectedDependents)
                    {
                        // Marking them selected here means the selection already includes them
                        // when the state changes below.
                        entity.IsSelected = true;
                    }

                    succeeded = true;
                }
            }

            if (succeeded)
            {
                context.State = new ReadyForDownloadingAndInstalling();
                AbstractUpdateControllerStateBase.ShowDownloadAndInstall(context);
            }
        }

        /// <summary>
        /// <see cref="GuiController">GUI</see>のダウンロードのみのためのページの表示を開始し、
        /// ダウンロードのみが選択可能な状態への遷移を行います。
        /// </summary>
        /// <param name="context"><see cref="IUpdateControllerContext" />オブジェクト</param>
        internal override void HandleShowingDownloadOnly(IUpdateControllerContext context)
        {
            // Unlike the other handlers, this one builds the page data itself instead of calling a
            // static Show helper, and it sets the state first.
            context.State = new ReadyForDownloading();

            List<UpdateCatalogItem> catalog = new List<UpdateCatalogItem>();

            // Only entities in ReceivedEntities.Selected go into the catalog, in that order, each
            // converted by CreateUpdateCatalogItem.
            foreach (UpdateEntity entity in context.ReceivedEntities.Selected)
            {
                catalog.Add(AbstractUpdateControllerStateBase.CreateUpdateCatalogItem(entity));
            }

            // Both lists are wrapped read-only, so the page cannot change the catalog or the
            // Categories list through them.
            context.Gui.ShowDownloadOnly(
                new ReadOnlyCollection<UpdateCatalogItem>(catalog),
                new ReadOnlyCollection<String>(context.ReceivedEntities.Categories));
        }

        /// <summary>
        /// 過去に行われたダウンロード・インストールを表示する状態への遷移を行います
        /// </summary>
        /// <param name="context">
        /// <see cref="IUpdateControllerContext" />
        /// オブジェクト
        /// </param>
        internal override void HandleShowingHistory(IUpdateControllerContext context)
        {
            // Same pattern as the handlers above: switch the state, then show the page.
            context.State = new ReviewingHistory();
            AbstractUpdateControllerStateBase.ShowHistory(context);
        }

        /// <summary>
        /// 非表示にしたアップデートアイテムの解除を示す状態に遷移します
        /// </summary>
        /// <param name="context"><see cref="IUpdateControllerContext" />オブジェクト</param>
        internal override void HandleShowingHiddenUpdates(IUpdateControllerContext context)
        {
            context.State = new ReviewingHiddenUpdates();
            AbstractUpdateControllerStateBase.ShowHiddenUpdates(context);
        }

        #endregion
    }
}
