/*
 * Describes a page template by category, subcategory, name and description, with a delegate that
 * produces its pages.
 */
using System;
using System.Collections.Generic;
using MacroDeck.Windows.Models;

namespace MacroDeck.Windows.Services
{
    public class PageTemplate
    {
        public string Category { get; set; } = string.Empty;
        public string Subcategory { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        /// <summary>
        /// By default, each call returns a new list holding one default Page.
        /// </summary>
        public Func<List<Page>> Generate { get; set; } = () => new List<Page> { new Page() };
        
        public bool IsVerified { get; set; } = true;
    }
}
