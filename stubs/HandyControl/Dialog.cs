/*
 * Stands in for HandyControl's Dialog, which the package registry here does not serve. Show puts a
 * new view, inside a Dialog, over the panel registered under a token with the attached Token
 * property; Close takes it away again.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace HandyControl.Controls
{
    public class Dialog : ContentControl
    {
        private static readonly Dictionary<string, Panel> Hosts = new Dictionary<string, Panel>();

        public static readonly DependencyProperty TokenProperty = DependencyProperty.RegisterAttached(
            "Token", typeof(string), typeof(Dialog), new PropertyMetadata(null, OnTokenChanged));

        public static string GetToken(DependencyObject element) => (string)element.GetValue(TokenProperty);

        public static void SetToken(DependencyObject element, string value) => element.SetValue(TokenProperty, value);

        private static void OnTokenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Panel panel && e.NewValue is string token)
            {
                Hosts[token] = panel;
            }
        }

        public static Dialog Show<T>(string token) where T : new()
        {
            var dialog = new Dialog { Content = new T() };
            Hosts[token].Children.Add(dialog);
            return dialog;
        }

        public void Close()
        {
            (Parent as Panel)?.Children.Remove(this);
        }
    }
}
