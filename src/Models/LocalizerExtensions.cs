/*
 * Adds a Localize extension on strings that looks keys up through one lazily created ResourceModel
 * shared by all callers.
 */
using System;

namespace Lordator.Models
{
    public static class LocalizerExtensions
    {
        #region Public static methods

        private static ResourceModel _RModel;

        public static ResourceModel RModel
        {
            get
            {
                if (_RModel == null)
                {
                    _RModel = new ResourceModel();
                }
                return _RModel;
            }
        }

        public static string Localize(this string value)
        {
            // Null or empty keys return an empty string without creating the model.
            if (!String.IsNullOrEmpty(value))
            {
                return RModel.GetString(value);
            }
            return "";
        }

        #endregion


    }
}
