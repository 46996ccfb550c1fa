/*
 * Task-panel sub-option for pictures that only builds its view. The constructor sets Name to the
 * view's full type name, creates that view by reflection, gives it a title and binds the view to
 * this instance. Name must be set before SetControl runs.
 */
using Quadalor_Common.Models.Corrections;
using System;
using System.Windows;

namespace TortaZa.ViewModels.Presentations.Page.TaskPanel.ProofTask.PublishingIndustry
{
    internal class PictureViewModel : ProofTaskSubOption
    {
        protected void SetControl()
        {
            Type type = System.Type.GetType(Name);
            object instance = type.Assembly.CreateInstance(type.FullName);
            var control = (System.Windows.FrameworkElement)instance;
            this.Control = control;
        }

        public PictureViewModel()
        {

            this.Name = GetViewFullName(this.GetType());
            SetControl();
            this.Title = "图片";
            this.Control.DataContext = this;
        }
    }
}
