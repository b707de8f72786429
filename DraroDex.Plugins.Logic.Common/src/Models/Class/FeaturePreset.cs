using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    /// <summary>
    /// Class lưu trữ giá trị filter gửi và tìm kiếm đối tượng 
    /// </summary>
    public class FeaturePreset : IDisposable
    {
        /// <summary>
        /// Only SelectedItems and SelectedItemColors start as lists; the other list properties stay
        /// null until assigned.
        /// </summary>
        public FeaturePreset()
        {
            this.SelectedItems = new List<string>();
            this.SelectedItemColors = new List<string>();
        }
        //Tên các thuộc tính được chọn
        public List<string> SelectedItems { get; set; }
        /// <summary>
        /// Danh sách mã thuộc tính được chọn
        /// </summary>
        public List<string> ItemSelectList { get; set; }

        //Tên các màu thuộc tính được chọn
        public List<string> SelectedItemColors { get; set; }
        /// <summary>
        /// Danh sách mã màu thuộc tính được chọn
        /// </summary>
        public List<string> ItemColorSelectList { get; set; }

        /// <summary>
        /// Tên các hướng thuộc tính được chọn
        /// </summary>
        public List<string> SelectedDirections { get; set; }

        /// <summary>
        /// Danh sách mã hướng thuộc tính được chọn
        /// </summary>
        public List<string> ItemDirectionSelectList { get; set; }

        /// <summary>
        /// Ảnh tìm kiếm
        /// </summary>
        public string RecognizableFace { get; set; }

        /// <summary>
        /// Ảnh tìm kiếm màu
        /// </summary>
        public string ColorOnlyImage { get; set; }

        /// <summary>
        /// Màu loại trừ
        /// </summary>
        public string ExcludeColorSelect { get; set; }

        public string ItemSimilarity { get; set; }
        public string ItemColorSimilarity { get; set; }

        public bool IsFilterControlTurnOn { get; set; }
        public bool? IsFilterControlVisible { get; set; }

        /// <summary>
        /// Màu tương tự
        /// </summary>
        public string IncludeSimilarSelect { get; set; }

        /// <summary>
        /// Màu bao gồm
        /// </summary>
        public string ColorIncludedValue { get; set; }

        #region Dispose
        private bool _DisposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    // Each list is checked for null first, since callers may have set it to null.
                    if (this.SelectedItems != null)
                    {
                        this.SelectedItems.Clear();
                        this.SelectedItems = null;
                    }

                    if (this.SelectedItemColors != null)
                    {
                        this.SelectedItemColors.Clear();
                        this.SelectedItemColors = null;
                    }

                    if (this.SelectedDirections != null)
                    {
                        this.SelectedDirections.Clear();
                        this.SelectedDirections = null;
                    }

                    // Code lists, the filter flags, IncludeSimilarSelect and ColorIncludedValue
                    // are left untouched.
                    this.RecognizableFace = null;
                    this.ColorOnlyImage = null;
                    this.ExcludeColorSelect = null;

                    this.ItemSimilarity = null;
                    this.ItemColorSimilarity = null;
                }
            }
            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
