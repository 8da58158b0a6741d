/*
 * Builds a numbered list of instructions as a WPF FlowDocument, which a view binds to through
 * Document. Each AddStep call turns a small set of HTML-like tags into plain runs, bold runs and
 * hyperlinks inside one paragraph, prefixed with the running step number. It can then append a
 * screenshot below the paragraph, and it raises a change notification. Hyperlinks in the document
 * open through a chain of browser launch attempts that ends in a message box.
 */
using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight;
using Brushes = System.Windows.Media.Brushes;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Image = System.Windows.Controls.Image;
using Path = System.IO.Path;

namespace Pribedex.PrintableCal.Common
{
    public class InstructionsViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts at 1 and is advanced only by AddStep, after each step is added. Nothing resets
        /// it, so a fresh list needs a new instance.
        /// </summary>
        private int _stepNumber = 1;

        public InstructionsViewModel()
        {
            // The document is created once and never replaced; steps are only appended to its
            // Blocks.
            Document = new FlowDocument
            {
                MaxPageWidth = 816,
                FontFamily = new FontFamily("Segoe UI"),
                FontSize = 13,
                Background = Brushes.White
            };
        }

        public FlowDocument Document { get; }

        /// <summary>
        /// Recognized markup is &lt;br/&gt;, &lt;a href="URL"&gt;text&lt;/a&gt; and
        /// &lt;strong&gt;text&lt;/strong&gt;, each in exactly that form. Each closing text must
        /// appear later in the string, otherwise IndexOf returns -1 and a Substring call throws.
        /// Tags inside a link or bold span are not parsed and show as literal text.
        /// </summary>
        public void AddStep(string text, System.Drawing.Image screenshot = null)
        {
            // Convert html markup to line breaks
            string s = text.Replace("<br/>", Environment.NewLine);

            // Create step text paragraph
            Paragraph para = new Paragraph
            {
                TextAlignment = TextAlignment.Left
            };
            int start = 0;

            // Add step number to the beginning
            para.Inlines.Add(new Run($"{_stepNumber}) "));

            // Add step text, accounting for hyperlinks/bookmarks
            for (; start < s.Length; start++)
            {
                // Each pass emits the plain text up to the earliest tag, then the tagged element.
                // It then sets start to the closing tag's last character, and the loop increment
                // steps past it.
                int hrefStart = s.IndexOf("<a href=", start);
                int strongStart = s.IndexOf("<strong>", start);
                // When both tags occur, the later one is dropped for this pass; the next pass
                // finds it again.
                if (hrefStart >= 0 && strongStart >= 0)
                {
                    if (hrefStart < strongStart)
                    {
                        strongStart = -1;
                    }
                    else
                    {
                        hrefStart = -1;
                    }
                }

                if (hrefStart >= 0)
                {
                    para.Inlines.Add(new Run(s.Substring(start, hrefStart - start)));
                    int hrefFirst = hrefStart + 9;
                    int hrefLast = s.IndexOf("\">", hrefFirst) - 1;
                    int dispFirst = hrefLast + 3;
                    int dispLast = s.IndexOf("</a>", dispFirst);
                    Hyperlink link = new Hyperlink(new Run(s.Substring(dispFirst, dispLast - dispFirst)))
                    {
                        NavigateUri = new Uri(s.Substring(hrefFirst, hrefLast - hrefFirst + 1))
                    };
                    link.RequestNavigate += Hyperlink_RequestNavigate;
                    para.Inlines.Add(link);
                    start = dispLast + 3;
                }
                else if (strongStart >= 0)
                {
                    para.Inlines.Add(new Run(s.Substring(start, strongStart - start)));
                    int strongEnd = s.IndexOf("</strong>", strongStart);
                    // 8 is the length of <strong>, and strongEnd + 8 is the last character of the
                    // 9-character </strong>.
                    strongStart += 8;
                    para.Inlines.Add(new Run(s.Substring(strongStart, strongEnd - strongStart))
                    {
                        FontWeight = FontWeights.Bold
                    });
                    start = strongEnd + 8;
                }
                else
                {
                    // No tag remains, so the rest becomes one run, and start is set to the end to
                    // stop the loop.
                    para.Inlines.Add(new Run(s.Substring(start, s.Length - start)));
                    start = s.Length;
                }
            }
            Document.Blocks.Add(para);

            // Add screenshot?
            if (screenshot != null)
            {
                // The image is encoded as PNG into a memory stream, which is rewound to position 0
                // so that BitmapImage reads it from the start.
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                MemoryStream memory = new MemoryStream();
                screenshot.Save(memory, ImageFormat.Png);
                memory.Seek(0, SeekOrigin.Begin);
                bitmap.StreamSource = memory;
                bitmap.EndInit();
                // The Image takes the bitmap's own Width and Height and is left-aligned under the
                // step text.
                BlockUIContainer uiContainer = new BlockUIContainer(new Image
                {
                    Source = bitmap,
                    Width = bitmap.Width,
                    Height = bitmap.Height,
                    HorizontalAlignment = HorizontalAlignment.Left
                });
                Document.Blocks.Add(uiContainer);
            }
            // Document is always the same object; the notification prompts bindings to read it
            // again after its blocks change.
            RaisePropertyChanged(() => Document);

            // Increment step number
            _stepNumber++;
        }

        /// <summary>
        /// First hands the URL to the system's default handler. If Process.Start throws, it tries
        /// four browser executables by name in a fixed order, and after the last failure it shows a
        /// message box. Each returned Process is disposed at once, which releases its handle
        /// without waiting for or closing the browser.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            string sUrl = e.Uri.OriginalString;
            try
            {
                using (Process.Start(sUrl))
                {
                }
            }
            catch
            {
                try
                {
                    using (Process.Start("iexplore.exe", sUrl))
                    {
                    }
                }
                catch
                {
                    try
                    {
                        using (Process.Start("firefox.exe", sUrl))
                        {
                        }
                    }
                    catch
                    {
                        try
                        {
                            using (Process.Start("chrome.exe", sUrl))
                            {
                            }
                        }
                        catch
                        {
                            try
                            {
                                using (Process.Start("safari.exe", sUrl))
                                {
                                }
                            }
                            catch
                            {
                                MessageBox.Show("Unable to open web page. Please ensure you have a default web browser configured.", "Unable to Open Web Page");
                            }
                        }
                    }
                }
            }
        }
    }
}
