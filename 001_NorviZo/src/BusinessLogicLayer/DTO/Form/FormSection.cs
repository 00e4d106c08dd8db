/*
 * Pairs a section kind with an optional title; when no title is given, the title stays null.
 */
using System;

namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public class FormSection<TSectionType>
    {
        public TSectionType Type;
        public string Title;

        public FormSection(TSectionType type, string title = null)
        {
            Type = type;
            Title = title;
        }

    }
}
