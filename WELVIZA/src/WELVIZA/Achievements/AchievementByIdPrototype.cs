/*
 * Achievement that targets one asset by its numeric id, which the id-based data controller matches
 * against. During editor validation, an asset reference left in _prototype is turned into that id.
 */
using UnityEngine;

namespace WELVIZA.Achievements
{
    public class AchievementByIdPrototype : AchievementPrototype
    {
        [SerializeField]
        private int _prototypeID = -1;
        public int PrototypeID => _prototypeID;

        [SerializeField, HideInInspector]
        private GameAssetPrototype _prototype;
        private GameAssetPrototype _editorPrototype;

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();

            if (_prototype != null)
            {
                // Copying the id and then nulling the reference keeps only the number serialized;
                // later validations do nothing until a reference is assigned again.
                _prototypeID = _prototype.Id;
                _prototype = null;

                SaveChanges();
            }
        }

        private int PrototypeIdValueDrawer(int value, GUIContent label)
        {
            return value;
        }
    }
}
